#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace TEMPLATE
{
    class highscore
    {
        /// <summary>
        /// Data class used to instantiate the highscore overlay.
        /// </summary>
        #region Variables
        public bool Active; // the flag used to draw and setup this overlay 
        public bool New; // the flag used to tell that the player has achieved a new highscore
        public bool Entered; // the flag used to tell that the name for the new added score has already entered

        public System.IAsyncResult Keyboard_Result; // the IasyncResult used to display the keyboard for the Zune

        /// <summary>
        /// Display, Scale and Score each have exactly ten slots, so valid indexes are 0 to 9; any
        /// other index throws.
        /// </summary>
        public string[] Display = new string[10]; // the names of serialized scores to display to the user

        public float[] Scale = new float[10]; // the scale for each of the scores to display

        /// <summary>
        /// score is a class, so every slot here is null until an object is stored in it.
        /// </summary>
        public score[] Score = new score[10]; // all serialized scores in the highscore file
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an object of this data class.
        /// </summary>
        /// <param name="active">Whether this overlay should be drawn</param>
        public highscore(bool active)
        {
            // Only Active is set; New and Entered start false and Keyboard_Result starts null.
            Active = active;
        }
        #endregion
    }
    public class score
    {
        #region Variables
        public string Name; // the name of the score

        public int Score1; // the amount of the first type of score
        public int Score2; // the amount of the second type of score
        #endregion
    }
}

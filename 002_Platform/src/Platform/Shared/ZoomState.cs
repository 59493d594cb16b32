/*
 * Holds zoom and movement settings as public mutable fields with no logic, so callers read and
 * change one instance's values directly.
 */
#region Using Statements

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
    class ZoomState
    {
        #region Variables
        public bool Is_Zoomed; // The current zoom state

        public int Duration_Max = 50;
        public int Move_Speed;

        /// <summary>
        /// Initial step values, with Speed_LS at 10 being twice Speed_Dpad at 5; nothing here
        /// bounds them.
        /// </summary>
        public int Speed_Dpad = 5;
        public int Speed_LS = 10;

        public float Zoom_Timer_Max = 20;

        public int Image;

        public int Move_Duration;

        public int Move_Amount;

        /// <summary>
        /// These start at zero, since no constructor or initializer sets them.
        /// </summary>
        public float Zoom_Timer;
        public float Scale;
        public float Width;

        #endregion
    }
}

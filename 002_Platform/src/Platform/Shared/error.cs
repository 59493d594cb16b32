using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace TEMPLATE
{
    /// <summary>
    /// One message box request. Requested and Show track its stage, and Result holds the pending
    /// asynchronous call until it completes.
    /// </summary>
    class error
    {
        public PlayerIndex Player;      // Player who requested the message
        public bool Requested;          // If the Message Has Been Requested
        public bool Show;               // If the Message is Displayed
        public bool No_Load;            // Should the load screen not be shown before error message?
        public IAsyncResult Result;     // Async Result
        public string Title;            // Title Text
        public string Text;             // Body Text
        public List<string> Buttons;    // Button Text
        public MessageBoxIcon Alert;    // Alert type
    }
}

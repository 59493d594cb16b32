// Stand-in for XNA 4's Microsoft.Xna.Framework.GamerServices, which MonoGame lacks.
// Xbox LIVE sign-in, billing and the Guide are services that are not rebuilt here: a profile is a local one named
// after this machine's user, nothing is ever bought, and the Guide's message box and keyboard are asked on the console.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public enum NotificationPosition { TopLeft, TopCenter, TopRight, CenterLeft, Center, CenterRight, BottomLeft, BottomCenter, BottomRight }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsGuest { get; internal set; }
        public bool IsSignedInToLive { get; internal set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] Slots = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index] { get { return Slots[(int)index]; } }
    }

    public static class Guide
    {
        static bool? Simulated_Trial;
        static IAsyncResult Waiting;

        // Unpaid: the game stays in trial unless SimulateTrialMode is set false.
        public static bool SimulateTrialMode { get { return Simulated_Trial == true; } set { Simulated_Trial = value; } }
        public static bool IsTrialMode { get { return Simulated_Trial != false; } }
        public static bool IsVisible { get { return Waiting != null && !Waiting.IsCompleted; } }
        public static NotificationPosition NotificationPosition { get; set; }

        /// <summary>
        /// No sign-in pane is shown and onlineOnly is ignored: empty slots are filled at once, in
        /// slot order, unlike XNA, where the Guide asks the player.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (int i = 0; i < Gamer.SignedInGamers.Slots.Length && paneCount > 0; i++)
            {
                if (Gamer.SignedInGamers.Slots[i] != null) continue;
                Gamer.SignedInGamers.Slots[i] = new SignedInGamer { Gamertag = Environment.UserName };
                paneCount--;
            }
        }

        /// <summary>
        /// This stub opens nothing, unlike XNA, which shows the game's Marketplace offer.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        /// <summary>
        /// The focus button, icon, callback and state are ignored, and the callback is never
        /// called, unlike XNA, which calls it when the box closes.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(text);
            int i = 0;
            foreach (string button in buttons) Console.WriteLine((i++) + ": " + button);
            return Ask(line => line);
        }

        /// <summary>
        /// Any whole number typed comes back, even one outside the buttons' range, unlike XNA,
        /// which gives a button index or null.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            int choice;
            if (int.TryParse(((Task<string>)result).Result, out choice)) return choice;
            return null;
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(description + " [" + defaultText + "]");
            return Ask(line => line == "" ? defaultText : line);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }

        static Task<string> Ask(Func<string, string> take)
        {
            Console.Out.Flush();
            Task<string> answer = Task.Run(() => take(Console.In.ReadLine()));
            Waiting = answer;
            return answer;
        }
    }
}

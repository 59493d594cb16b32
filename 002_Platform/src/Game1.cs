/*
 * Runs an Xbox 360 XNA game shell as a state machine. Update sends each frame's input to one *_Nav
 * method chosen by State, and Draw renders the matching *_Draw view. A state change goes through
 * FadeTo, which only sets TargetState and Fade_Target. FadeScreen, called from Draw, darkens the
 * screen, switches State and runs the new state's init method at full black, then lightens again.
 * Update ignores input until Fade and Fade_Target are both zero. Message boxes queue through
 * Error_Call and Error_Show, and highscores persist through the StorageDevice selector,
 * XML-serialized SaveGameData and the SaveGameRequested countdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

namespace TEMPLATE
{

    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        //Class Setup

            public class SaveGameData
            {
                /// <summary>
                /// XmlSerializer writes and reads this ten-slot array. Init_Game fills each slot
                /// with a new score, and Save_Set and Load_Set copy it by index up to
                /// Highscore.Score.Length, so that array must be no longer than this one.
                /// </summary>
                public score[] Scores = new score[10];
            }

            GraphicsDeviceManager graphics;
            SpriteBatch spriteBatch;
            /// <summary>
            /// Each *_Nav method that reads a pad stores the result here. Update copies it into
            /// Old_Control at the end of every frame, so a test of Pressed now against Released
            /// before is true only on a button's first frame.
            /// </summary>
            GamePadState Control;
            GamePadState Old_Control;
            /// <summary>
            /// Starts at Load, so the first idle frames run Load(). TargetState holds the state
            /// that a pending fade will switch to.
            /// </summary>
            state State = state.Load;
            state TargetState;
            /// <summary>
            /// Holds one pending message box. Error_Call fills it, Error_Show opens it through the
            /// Guide and acts on the answer, and a second call before it is shown overwrites the
            /// first.
            /// </summary>
            error Error = new error();
            /// <summary>
            /// Carousel state for the cover browser: the centred cover index (Image), the slide in
            /// progress (Move_Duration, Move_Speed, Move_Amount), the zoom ramp (Is_Zoomed,
            /// Zoom_Timer) and the thumbnail strip's spacing and scale.
            /// </summary>
            ZoomState DalsaZaSection = new ZoomState();
            SpriteFont Font;
            SpriteFont Font2;
            /// <summary>
            /// Live highscore table. The Score entries hold Name, Score1 and Score2, and the
            /// Display and Scale arrays cache what Highscores_Draw prints for each row.
            /// </summary>
            highscore Highscore = new highscore(false);
            /// <summary>
            /// Values of the current run. Highscores_Name_Entry compares Score1 with the table's
            /// last entry and stores both numbers in that slot; the table shows them under SCORE
            /// and CHAIN.
            /// </summary>
            int Score1;
            int Score2;
            /// <summary>
            /// Names the storage container, and with ".sav" appended the file inside it, for both
            /// SaveData and LoadData.
            /// </summary>
            string File_Name = "Game_Save";
            /// <summary>
            /// Set once the highscore table is ready: right after Start when Uses_Data is false,
            /// otherwise after LoadData reads or creates the save file. The title menu is only
            /// drawn and navigated while it is true.
            /// </summary>
            bool DataLoaded;
            SaveGameData savegamedata = new SaveGameData();
            /// <summary>
            /// Kept from the selector across frames so LoadData, SaveData and Check_Profile can
            /// reuse it. Menu_Move and Init_Title null it when play returns to the Press Start
            /// screen.
            /// </summary>
            StorageDevice Storage_Device;
            StorageContainer Storage_Container;
            /// <summary>
            /// Async handles from the device selector and the container open. LoadData polls
            /// Selector_Result.IsCompleted over several frames.
            /// </summary>
            IAsyncResult Selector_Result;
            IAsyncResult Container_Result;
            /// <summary>
            /// True once the selector has been opened. LoadData uses it to avoid opening a second
            /// selector while the first is still showing.
            /// </summary>
            bool StorageDeviceSelected;
            /// <summary>
            /// Countdown in frames that is set to 30 to request a save. Each Update spends one
            /// count without dispatching input and calls SaveData when the count is 1, so the write
            /// happens on the 30th frame. FadeScreen also holds still while it is nonzero.
            /// </summary>
            int SaveGameRequested;

            /// <summary>
            /// The XACT "Music" category. The Music menu item mutes it by setting its volume to 0
            /// or 1 while the cue keeps playing.
            /// </summary>
            AudioCategory Volume;
            AudioEngine MyAudioEngine;
            WaveBank MyWaveBank;
            SoundBank MySoundBank;
            /// <summary>
            /// Current background cue. Init_Title and Init_Level stop it and fetch a fresh cue from
            /// the sound bank each time, instead of replaying the old one.
            /// </summary>
            Cue Music;

            Texture2D image_title;
            Texture2D image_box;
            Texture2D image_mirovia_bar;
            Texture2D image_mirovia_back;
            Texture2D image_mirovia_arrow;
            /// <summary>
            /// Holds 56 covers loaded as "cover (0)" through "cover (55)" when the cover browser
            /// opens. Each index matches the caption at the same position in Titles, which also has
            /// 56 entries, so both arrays must keep the same length.
            /// </summary>
            Texture2D[] image_covers = new Texture2D[56];
            Texture2D image_mirovia_controls;
            Texture2D image_mirovia_logo;
            Texture2D image_mirovia_coin;
            Texture2D image_control_a;
            Texture2D image_control_b;
            Texture2D image_control_back;
            Texture2D image_control_left_stick;
            Texture2D image_menu_pointer;
            Texture2D videoTexture;
            Texture2D image_volume0;
            Texture2D image_volume1;
            Texture2D image_video_title;
            Texture2D image_upsell;

            /// <summary>
            /// Set when Back leaves the menu, so the same held press does not also reach the exit
            /// check on the Press Start screen. Title_Nav clears it only once no pad holds Back.
            /// </summary>
            bool Back_Pressed;

            /// <summary>
            /// Caption for each cover index. The cover browser prints Titles[Image] in the bar
            /// above the thumbnail strip.
            /// </summary>
            string[] Titles = {
                "A Killer's Dream",
                "Crisis Nuclear Holocaust",
                "Mirror",
                "Advanced Rock Paper Scissors",
                "Arrow Run",
                "Bed Time Nursery Rhymes",
                "Blow",
                "Cassie's Corner",
                "Cassie's Animal Sounds",
                "Cassie's Christmas Magic",
                "Head Shot",
                "Head Shot 2",
                "Head Shot Z",
                "Head Shot God",
                "The Drinking Game",
                "The Headsman",
                "Wacky Water Fun",
                "War: The Card Game Advanced",
                "Who Did I Date Last Night?",
                "Reef Rave",
                "Hotel Danger",
                "Boom Chick Chick",
                "Mind Warp",
                "Murder On Snake Road",
                "Asylum",
                "Hockey Fights",
                "Toad Man's Bizarre Quest",
                "Catch Me If You Can",
                "Johnny's Minefield",
                "Johnny's Skydiving Lessons",
                "Ranger",
                "Try Not To Fart",
                "RAID",
                "So Many Girls So Little Time",
                "Game 35",
                "Outbreak On Uranus",
                "Shooting Models",
                "Fortune Cookies In Bed",
                "Office Affairs",
                "LOAD",
                "Lazy Gamer",
                "Why Did I Buy This?",
                "Drop Zone",
                "Shoot or Date",
                "Virtual Money Plant",
                "Hide and Scare",
                "Fatal Seduction",
                "The Jump Hero",
                "No Luca No",
                "The Secret To The Perfect Pickup Line",
                "Who's the Daddy?",
                "Who's the Daddy? 2",
                "Bloody Mary",
                "Homeless",
                "Don't Be Nervous Talking To Girls",
                "Sins of the Flesh"
            };

            /// <summary>
            /// Text for the Awards screen, one array entry per line. Lines are drawn 28 px apart,
            /// and the empty strings give blank spacer lines between quotes.
            /// </summary>
            string[] Comments = {
                "You guys act like kids, spam the marketplace with stuff you know to be worthless or intentionally",
                "unentertaining, and worst of all, drown out other people's hard work just for laughs.  Shame on you.",
                "",
                "Bloody Mary sucked.",
                "",
                "That's why they're DalsaZa, they weren't good enough for gold.",
                "",
                "Can't you read your own list here?  No one likes you.",
                "",
                "You guys get your kicks making pathetic 'games' while hurting the reputation of XBLIG, driving away",
                "potential customers, and making indie developers leave the service.  You've gotten away with it for far",
                "too long.  Biggest trolls on the internet.  Your memberships should be banned.",
                "",
                "Toadman is the most depressing game ever on multiple levels.",
                "",
                "Damn you DalsaZa Games. I hate you so much.",
                "",
                "Unfortunately, DalsaZa Games often ‘choose' to make shitty games in an effort to (I assume this is",
                "their master plan) fund more dedicated efforts.",
                "",
                "Why do you have an awards and accolades section when you haven't won anything?",
                "",
                "I would like to think we're all adults here, but that's probably giving DalsaZa Games too much credit.",
                "They make titles with attention-grabbing names and “mature” themes and it lures people in, at least for",
                "a demo. Once they see the shoddy graphics and horrible gameplay, or that the “adult games” have",
                "dialog that sounds like a recess time conversation among third graders, they not only quit the game, but",
                "they leave the entire channel.",
                "",
                "Homeless was like a crappy student film.",
                "",
                "I would say your awards and accolades section is your worst idea, but your game Why Did I Guy This was",
                "your worst idea ever.",
                "",
                "Why do you torture us with your games that aren't funny?  You're not funny.",
                "",
                "Screw you and your garbage games!",
                "",
                "Cassie's Animal Sounds is the worst game I've ever played.",
                "",
                "Why instead of making so many games take your time develop a good decent idea and make one good",
                "full game with all your talent.  Make it something you enjoy and love.  Make it with awesome",
                "graphics fun gameplay.  Make a detective game a third person or something.  Think of something cool.",
                "",
                "I'm going to do whatever I can to stop you because evil like you must be destroyed.",
                "",
                "Why does this company even exist...? *face palm*",
                "",
                "They want you to be curious and download, then pay for, it. They're an entire company of TROLLS!",
                "",
                "I look forward to 'No, Luca, quit farting on girls!' In which you play as an attractive but secretly gay man",
                "who has to ward off girls by squeezing farts out of his cat.",
                "",
                "Anything by DalsaZa Games should be lumped into the 'avoid' category. This is important, because",
                "they have a lot of 'games' up in there.",
                "",
                "I have so many bones to pick with this game.  Giggity",
                "",
                "I blame DalsaZa Games for the overall state of XBLIG and the poor sales of every hard-working",
                "developer who put all their effort into making a good game.",
                "",
                "When will you learn that you'll never be funny?",
                "",
                "DalsaZa Games is ruining indie games with shovel-ware and Apps, that their 'games' have no use",
                "outside of novelty.",
                "",
                "I wish indie games had a dictator who could just fail all of DalsaZa Games for not meeting my own",
                "personal standards.",
                "",
                "When will I see a sequel to Murder on Snake Road?  It's the worst game ever made.",
                "",
                "This list is exactly why DalsaZa Games won't win any REAL awards or accolades.",
                "",
                "We all must STOP talking about these spammers.  Any attention, even bad, help them to survive.  So",
                "let's talk only of the good games, or at least the ones who can really be called as 'games'.",
                "",
                "Developers such as DalsaZa Games have opted to bombard the service with dozens of less",
                "thoughtful titles, and I understand their reasoning.  They are just one example of the many out there",
                "who have chosen to treat XBLIG as a quirky and fun experiment.   Unfortunately this frame of mind, I",
                "feel, has tarnished the thought that the indie service could someday be treated like a grownup.",
                "",
                "I'm like a hero of indie games and I will spend all my time making your life difficult because I personally",
                "don't like you guys at DalsaZa Games.",
                "",
                "don't like you guys at DalsaZa Games.",
                "",
                "Sad part is that DalsaZa Games pride themselves on bad indie games. And because people buy their",
                "games because they are bad, they continue to make more bad games.",
                "",
                "DalsaZa Games is taking a break from trying to figure out who fornicated with whom and wants you",
                "to start smashing faces with One Finger Death Punch.",
                "",
                "For a dollar you would expect a less than perfect video game, but 'No Luca No' isn't even worth",
                "anything! All you do is use your right thumb-stick to push a cat away from cereal, and that's all. The",
                "game is very repetitive, very boring and very very awful.  Don't waste any money on this garbage.",
                "",
                "They put out crappy games as often as they can, with a few spurts of half decent games. One of their",
                "games is literally called 'Virtual money plant'.",
                "",
                "Wow, DalsaZa Games is just a joke.",
                "",
                "My god, the game I made in grade 10 computers using Turing was better than this!",
                "",
                "I made the same mistake of painting the Xbox Live Indie Game scene with the broad brush of liquid",
                "#$%& that stems from developers like DalsaZa Games.",
                "",
                "These guys at DalsaZa say they have no experience in making game … after releasing 30. Very funny",
                "but one day, they'll need to find another excuse.",
                "",
                "This game was horrible.",
                "",
                "The world will end if DalsaZa ever wins a real award.",
                "",
                "A drinking game?  I don't even think booze would save this one.",
                "",
                "You guys might have one or two “fans” who egg you guys on, so does the slow kid at school who eats",
                "worms and touches his tongue to toilet seats.  The thing is, nobody actually likes that kid. They just want",
                "to see what a mess he makes of himself.  And the blunt honest truth is, nobody likes you guys either.",
                "People laugh at you, not with you. And by the way, it's not because you're funny.",
                "",
                "I wasted a dollar on this.  I must be crazy.",
                "",
                "I review games, but I'll never review a DalsaZa Game because it's a waste of time.",
                "",
                "What the hell is wrong with you? Are you guys that self-centered and @#$%& that you don't care who",
                "you hurt as long as you have your laughs?",
                "",
                "Do you think this awards and accolades section will make me like you more?  No, I hate you more. I wish",
                "you were dead.",
                "",
                "I think your games are complete rubbish, don't tell anyone I said that though.",
                "",
                "I feel bad for anyone who wasted their time downloading this demo.",
                "",
                "I spend my time failing DalsaZa's games in peer review because I'm making the world a better place.",
                "Like a super hero.",
                "",
                "I've played a few of your games, and found them all to be unmitigated pieces of #$%&*@.",
                "",
                "You will never win an award, that's the real funny part about all this.",
                "",
                "DalsaZa Games are scam artists.  You get screwed over at the time of purchase.",
                "",
                "This section just shows us how childish you real are.  It's amazing that a 10 year old can even make a",
                "game.  Bravo!",
            };

            /// <summary>
            /// Latch so Check_Trial_Mode acts only once, on the first idle frame after trial mode
            /// ends.
            /// </summary>
            bool I_Bought_The_Game;
            /// <summary>
            /// Pause is any pause of play. Guide_Paused marks a pause forced by the Guide overlay,
            /// so Update lifts it when the overlay closes and Play_Draw skips the pause screen for
            /// it.
            /// </summary>
            bool Pause;
            bool Guide_Paused;
            /// <summary>
            /// Index of the pad that pressed Start on the title. All later input, sign-in checks
            /// and Guide calls use this pad.
            /// </summary>
            int Primary_Pad;
            int Secondary_Pad;
            /// <summary>
            /// Fade counts from 0 up to Fade_Speed and back. Fade_Target equals Fade_Speed while
            /// darkening and 0 otherwise.
            /// </summary>
            int Fade;
            int Fade_Target;
            /// <summary>
            /// Frames spent on the splash screen. It only advances on idle frames, so it pauses
            /// during fades.
            /// </summary>
            int Splash_Counter;
            int Menu_Selection;
            int Pause_Counter;
            /// <summary>
            /// Phase fed to Math.Sin for the pulsing PRESS START text and the wobbling menu
            /// pointer. It grows by 0.1 on each Title_Nav frame.
            /// </summary>
            float Pulse;
            /// <summary>
            /// Rotation of the spinning coin in degrees, 0 to 359, advanced by one each frame on
            /// the splash and cover screens.
            /// </summary>
            float Coin;
            /// <summary>
            /// Vertical scroll offset of the Awards text. It is 0 at the top and goes negative as
            /// the text scrolls up.
            /// </summary>
            float Award_Y;
            /// <summary>
            /// True while the title waits for a pad to press Start. It is set again whenever play
            /// returns to that screen, such as on Back, a profile loss or a failed load.
            /// </summary>
            bool Press_Start = true;
            /// <summary>
            /// Load counts these idle frames down before any loading starts, so the first frames
            /// show the loading screen drawn from LoadContent's textures.
            /// </summary>
            int Load_Wait = 3;
            /// <summary>
            /// Frames per fade half. With 15, the screen takes 15 frames to go black and 15 frames
            /// to clear.
            /// </summary>
            int Fade_Speed = 15;
            /// <summary>
            /// Order matters: the last entry is shown and reachable only in trial mode, because
            /// Menu_Move and Menu_Draw stop one item short otherwise. Menu_Move also dispatches on
            /// these exact strings.
            /// </summary>
            string[] Menu_Items = { "Play", "Music", "DalsaZa Games", "Awards and Accolades", "Unlock Full Game" };

            /// <summary>
            /// Plays the video shown behind the pause screen. Play_Nav starts it on pause, and
            /// UnPause_Game stops it.
            /// </summary>
            VideoPlayer player = new VideoPlayer();
            Video video;
            bool Music_Is_On = true;
            /// <summary>
            /// Switches the storage flow on. While it is false, Start marks the data loaded at
            /// once, and Check_Profile and the SAVING/LOADING overlays do nothing.
            /// </summary>
            bool Uses_Data = false;

       
        /// <summary>
        /// Requests a 1280x720 back buffer, which every hard-coded layout position assumes. It adds
        /// the GamerServicesComponent that Guide and Gamer.SignedInGamers rely on.
        /// </summary>
        public Game1() : base()
        {

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            Components.Add(new GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            // Loads the XACT project, wave bank and sound bank by file path rather than through
            // the content manager. Update must call MyAudioEngine.Update every frame for cues to
            // play.
            MyAudioEngine = new AudioEngine("Content\\audio.xgs");
            MyWaveBank = new WaveBank(MyAudioEngine, "Content\\Wave Bank.xwb");
            MySoundBank = new SoundBank(MyAudioEngine, "Content\\Sound Bank.xsb");

            Volume = MyAudioEngine.GetCategory("Music");
            // Fetches the first music cue. Init_Title stops it and fetches a new one on the first
            // entry to the title.
            Music = MySoundBank.GetCue("music_title");

            // Makes the Guide report trial mode, so the trial-only "Unlock Full Game" item and the
            // trial branches run.
            Guide.SimulateTrialMode = true;

            base.Initialize();
        }

        /// <summary>
        /// Loads only the fonts and the upsell image, which Draw's loading branch needs from the
        /// first frame. Everything else waits for Load() after Load_Wait runs out.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
                Font = Content.Load<SpriteFont>(@"TEMPLATE/Font");
                Font2 = Content.Load<SpriteFont>(@"TEMPLATE/Font2");
                image_upsell = Content.Load<Texture2D>(@"TEMPLATE/upsell");
        }

      


        protected override void UnloadContent()
        {
            
        }

        protected override void Update(GameTime gameTime)
        {
            // Runs before the input gate, so a box that closes this frame clears Error.Show and
            // input is handled in the same Update.
            if (Error.Show) Error_Show();

            // While a message box is pending or the Guide is open, no save runs, no input is read
            // and Check_Profile does not run.
            if (!Error.Show && !Guide.IsVisible)
            {
                // A pending save takes the whole frame. Input and profile checks wait until the
                // countdown reaches 0.
                if (SaveGameRequested > 0)
                {
                    if (SaveGameRequested == 1) SaveData();
                    SaveGameRequested--;
                }
                else
                {
                    // Input is only handled between fades. A fade in progress is advanced by
                    // FadeScreen in Draw, not here.
                    if (Fade == 0 && Fade_Target == 0)
                    {
                        if (State == state.Load)            Load();
                        else if (State == state.Splash)     Splash_Nav();
                        else if (State == state.Title)      Title_Nav();
                        else if (State == state.MIROVIA)        MIROVIA_Nav();
                        else if (State == state.Awards)     Awards_Nav();
                        else if (State == state.Highscores) Highscores_Nav();
                        else Play_Nav();

                        // Profile, storage and trial state are checked on every idle frame after
                        // the state's own input handling.
                        Check_Profile();
                        Check_Trial_Mode();
                    }
                }
            }

            // The coin only spins on the two screens that draw it. Resetting to 0 at 360 keeps it
            // within one turn.
            if (State == state.Splash || State == state.MIROVIA)
            {
                Coin++;
                if (Coin == 360) Coin = 0;
            }

            // Opening the Guide during play forces a pause once. Guide_Paused marks it so the next
            // block resumes play when the Guide closes.
            if (Guide.IsVisible && State == state.Play && !Pause)
            {
                Guide_Paused = true;
                Pause_Game();
            }

            if (!Guide.IsVisible && State == state.Play && Pause && Guide_Paused)         UnPause_Game();

            // Saved after dispatch so the next frame's edge tests compare against this frame. A
            // state that does not re-read a pad leaves Control unchanged.
            Old_Control = Control;

            MyAudioEngine.Update();

            base.Update(gameTime);
        }



        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // One sprite batch per frame. The state view comes first, then the storage overlays,
            // the fade and the margin box, so later draws cover earlier ones.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            //Drawing
                if (State == state.Load)
                    {
                        // Loading screen for the Load state. It uses only the font and upsell
                        // texture from LoadContent, because image_box and the rest are not loaded
                        // yet.
                        spriteBatch.Draw(image_upsell, Vector2.Zero, Color.White);
                        spriteBatch.DrawString(Font, "LOADING", new Vector2(1280 / 2, 675 - 190), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
                    }
                else if (State == state.Title)              Title_Draw();
                else if (State == state.Splash)             Splash_Draw();
                else if (State == state.MIROVIA)                MIROVIA_Draw();
                else if (State == state.Awards)             Awards_Draw();
                else if (State == state.Highscores)         Highscores_Draw();
                else Play_Draw();

                // Storage overlays, shown only when Uses_Data is true. SAVING shows while the
                // countdown runs, and LOADING shows after Start until the data is ready.
                if (Uses_Data)
                {
                    if (SaveGameRequested > 0)
                    {
                        spriteBatch.Draw(image_mirovia_bar, new Vector2(1280/2, 720/2), null, Color.White, 0, new Vector2(image_mirovia_bar.Width/2, image_mirovia_bar.Height/2), 1.0f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(Font, "SAVING", new Vector2(1280 / 2, 720 / 2), Color.White, 0, new Vector2(Font.MeasureString("SAVING").X / 2, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                    }
                    // Error.No_Load is set when a memory unit is removed, which keeps the LOADING
                    // bar from reappearing after that message.
                    if (!Press_Start && !DataLoaded && !Error.No_Load)
                    {
                        spriteBatch.Draw(image_mirovia_bar, new Vector2(1280 / 2, 720 / 2), null, Color.White, 0, new Vector2(image_mirovia_bar.Width / 2, image_mirovia_bar.Height / 2), 1.0f, SpriteEffects.None, 0);
                        spriteBatch.DrawString(Font, "LOADING", new Vector2(1280 / 2, 720 / 2), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                    }
                    
                }
                // Advances the fade once per Draw, so the state switch and its init method happen
                // inside Draw, before the fade rectangle for this frame is drawn.
                FadeScreen();

                if (Fade > 0)
                {
                    // Opacity is Fade / Fade_Speed. For example, Fade 5 with Fade_Speed 15 gives
                    // black at one third opacity.
                    spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Black * MathHelper.Lerp(0, 1, (float)Fade / (float)Fade_Speed));
                    // On the fully dark frames before the cover browser opens, LOADING is drawn,
                    // because its init loads all 56 covers at the switch.
                    if (Fade >= Fade_Speed - 1 && TargetState == state.MIROVIA) spriteBatch.DrawString(Font, "LOADING", new Vector2(1280 / 2, 720 / 2), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                }

                // Tints the 1024x576 area inset 128 px from the left and right edges and 72 px
                // from the top and bottom. Those are the same margins the screen layouts use for
                // their edges.
                if (State != state.Load) spriteBatch.Draw(image_box, new Rectangle(20 + 108, 72, 1280 - 40 - 216, 720 - 144), Color.Red * 0.25f);

            spriteBatch.End();

            base.Draw(gameTime);
        }
        
        /// <summary>
        /// Runs on idle frames of the Load state. It counts Load_Wait down, then loads the shared
        /// textures and the pause video, resets the tables and starts the fade to the splash.
        /// </summary>
        void Load()
        {
            if (Load_Wait > 0) Load_Wait--;
            else
            {
                video = Content.Load<Video>(@"TEMPLATE/video");
                image_volume0 = Content.Load<Texture2D>(@"TEMPLATE/volume0");
                image_volume1 = Content.Load<Texture2D>(@"TEMPLATE/volume1");
                image_video_title = Content.Load<Texture2D>(@"TEMPLATE/video_title");

                image_title = Content.Load<Texture2D>(@"TEMPLATE/title");
                image_box = Content.Load<Texture2D>(@"TEMPLATE/box");
                image_control_left_stick = Content.Load<Texture2D>(@"TEMPLATE/left_stick");
                image_control_a = Content.Load<Texture2D>(@"TEMPLATE/control_a");
                image_control_b = Content.Load<Texture2D>(@"TEMPLATE/control_b");
                image_control_back = Content.Load<Texture2D>(@"TEMPLATE/back");
                image_menu_pointer = Content.Load<Texture2D>(@"TEMPLATE/menu_pointer");
                
                image_mirovia_bar = Content.Load<Texture2D>(@"MIROVIA/mirovia_bar");
                image_mirovia_coin = Content.Load<Texture2D>(@"MIROVIA/mirovia_coin");
                image_mirovia_logo = Content.Load<Texture2D>(@"MIROVIA/mirovia_logo");
                // Must run before the splash, because it creates the score objects that
                // Create_Set, Load_Set and Highscores_Init write into.
                Init_Game();
                FadeTo(state.Splash);
            }
        }
        /// <summary>
        /// Plays the splash sound on the first splash frame and starts the fade to the title after
        /// 120 idle frames.
        /// </summary>
        void Splash_Nav()
        {
            Splash_Counter++;
            if (Splash_Counter == 1) MySoundBank.PlayCue("dalsaza");
            if (Splash_Counter == 120) FadeTo(state.Title);
        }
        /// <summary>
        /// Draws the coin, rotated by Coin degrees, and then the logo on top of it, both centred on
        /// the screen.
        /// </summary>
        void Splash_Draw()
        {
            spriteBatch.Draw(image_mirovia_coin, new Vector2(1280 / 2, 720 / 2), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(1280 / 2, 720 / 2), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1.0f, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Has two modes. On the Press Start screen, any pad can claim control with Start or exit
        /// with Back. After Start, only the claimed pad drives the menu, and only once the data is
        /// ready.
        /// </summary>
        void Title_Nav()
        {
            if (Press_Start)
            {
               
                // Back_Pressed stays set while any of the four pads still holds Back, so a Back
                // held over from the menu cannot trigger Exit below.
                bool Another_Controller_Back_Pressed;
                   Another_Controller_Back_Pressed = GamePad.GetState(0).Buttons.Back == ButtonState.Pressed ||
                                                     GamePad.GetState(1).Buttons.Back == ButtonState.Pressed ||
                                                     GamePad.GetState(2).Buttons.Back == ButtonState.Pressed ||
                                                     GamePad.GetState(3).Buttons.Back == ButtonState.Pressed;
                if (!Another_Controller_Back_Pressed) Back_Pressed = false;

                if (!Back_Pressed)
                {
                    // The first pad found pressing Start becomes Primary_Pad, and the loop stops
                    // there, so a lower index wins when several pads press it in the same frame.
                    for (int i = 0; i < 4; i++)
                    {
                        Control = GamePad.GetState(i);

                            if (Control.Buttons.Start == ButtonState.Pressed)
                            {
                                // With storage, the table is reset to placeholders and the storage
                                // flags are cleared, so Check_Profile calls LoadData on the next
                                // idle frame.
                                if (Uses_Data)
                                {
                                    Create_Set();
                                    DataLoaded = false;
                                    StorageDeviceSelected = false;
                                }
                                else DataLoaded = true;
                                
                                Menu_Selection = 0;
                                Press_Start = false;
                                Primary_Pad = i;
                                MySoundBank.PlayCue("click");
                                break;
                            }
                            // Back on any pad on the Press Start screen ends the game.
                            if (Control.Buttons.Back == ButtonState.Pressed && !Back_Pressed) Exit();
                    }
                }
            }
            else
            {
                // The menu stays locked while storage is loading or saving, or after the chosen
                // device is disconnected.
                if (!Uses_Data || (DataLoaded && Storage_Device != null && Storage_Device.IsConnected && SaveGameRequested == 0)) Menu_Move();
            }

            Pulse += 0.1f;
            if (Pulse >= 360) Pulse -= 360;
            
        }
        /// <summary>
        /// Shows the pulsing PRESS START prompt (scale 0.75, swinging by 0.05) or the menu once the
        /// data is ready, plus a Back hint.
        /// </summary>
        void Title_Draw()
        {
            spriteBatch.Draw(image_title, Vector2.Zero, Color.White);

            if (Press_Start) spriteBatch.DrawString(Font, "PRESS START", new Vector2(1280 / 2, 560), Color.White, 0, new Vector2(Font.MeasureString("PRESS START").X / 2, Font.MeasureString("0").Y / 2), 0.75f + (float)Math.Sin(Pulse) / 20, SpriteEffects.None, 0);
            else if (DataLoaded && SaveGameRequested == 0) Menu_Draw();

            // The label next to the Back icon reads EXIT or NEW PROFILE, matching what Back does
            // in Title_Nav and Menu_Move.
            spriteBatch.Draw(image_control_back, new Vector2(128, 720 - 72 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            if (Press_Start) spriteBatch.DrawString(Font, "EXIT", new Vector2(128 + image_control_back.Width + 5, 720 - 72 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), .75f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(Font, "NEW PROFILE", new Vector2(128 + image_control_back.Width + 5, 720 - 72 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), .75f, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Reads only Primary_Pad. D-pad moves act on the press edge. Stick moves act only when the
        /// previous Y was exactly 0, so holding either input does not repeat.
        /// </summary>
        void Menu_Move()
        {
            Control = GamePad.GetState(Primary_Pad);

            if (Control.DPad.Up == ButtonState.Pressed && Old_Control.DPad.Up == ButtonState.Released || Control.ThumbSticks.Left.Y > 0 && Old_Control.ThumbSticks.Left.Y == 0)
            {
                Menu_Selection--;
                // Wraps upward past the top. With 5 items, trial mode lands on index 4 ("Unlock
                // Full Game"); the full game lands on index 3, skipping the hidden item.
                if (Menu_Selection == -1)
                {
                    if (Guide.IsTrialMode) Menu_Selection = Menu_Items.Length - 1;
                    else Menu_Selection = Menu_Items.Length - 2;
                }
                MySoundBank.PlayCue("nav");
            }
            else if (Control.DPad.Down == ButtonState.Pressed && Old_Control.DPad.Down == ButtonState.Released || Control.ThumbSticks.Left.Y < 0 && Old_Control.ThumbSticks.Left.Y == 0)
            {
                Menu_Selection++;

                // Wraps downward to 0 after the last visible item: index 4 in trial mode, index 3
                // in the full game.
                if (Guide.IsTrialMode && Menu_Selection == Menu_Items.Length || !Guide.IsTrialMode && Menu_Selection == Menu_Items.Length - 1) Menu_Selection = 0;
                MySoundBank.PlayCue("nav");
            }
            else if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
            {
                // Actions are matched on the item text, so renaming an entry in Menu_Items needs
                // the same change here.
                if (Menu_Items[Menu_Selection] == "Play")
                {
                    FadeTo(state.Play);
                }
                if (Menu_Items[Menu_Selection] == "Highscores")
                {
                    FadeTo(state.Highscores);
                }
                else if (Menu_Items[Menu_Selection] == "Music")
                {
                    // Toggles the music by muting the category's volume. The cue keeps running, so
                    // turning music back on resumes at the current point.
                    if (Music_Is_On)
                    {
                        Music_Is_On = false;
                         Volume.SetVolume(0);
                    }
                    else
                    {
                        Music_Is_On = true;
                        Volume.SetVolume(1);
                    }
                }
                else if (Menu_Items[Menu_Selection] == "DalsaZa Games")
                {
                    FadeTo(state.MIROVIA);
                }
                else if (Menu_Items[Menu_Selection] == "Awards and Accolades")
                {
                    FadeTo(state.Awards);
                }
                else if (Menu_Items[Menu_Selection] == "Unlock Full Game")
                {
                    // A purchase needs a profile on this pad that is signed in to LIVE and allowed
                    // to buy content. The selection is reset to 0 first, because after a purchase
                    // the item disappears from the menu.
                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                    {
                        Menu_Selection = 0;
                        MySoundBank.PlayCue("click");
                        Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                    }
                    else
                    {
                        // Otherwise, a message box explains the requirement to that pad's player.
                        Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1).ToString(), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string> { "Ok" }, MessageBoxIcon.Alert);
                    }
                }

                MySoundBank.PlayCue("click");
            }
            // Back or B returns to the Press Start screen and forgets the storage device, so the
            // next Start opens the selector again. Back_Pressed keeps the held Back from exiting
            // there.
            if (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released || Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)
            {
                Press_Start = true;
                StorageDeviceSelected = false;
                Storage_Device = null;
                Storage_Container = null;
                Container_Result = null;
                MySoundBank.PlayCue("click");

                Back_Pressed = true;
            }
        }
        /// <summary>
        /// Lists the visible items 40 px apart starting at y 360. For example, index 2 sits at y
        /// 440. The pointer sits left of x 300 and sways by Math.Sin(Pulse) pixels.
        /// </summary>
        void Menu_Draw()
        {
            int X = 300;
            int Y = 40;
            int Start_Y = 360;

            // Hides the last item outside trial mode, using the same limit as Menu_Move's
            // wrapping.
            int Max;
            if (Guide.IsTrialMode)
                Max = Menu_Items.Length;
            else
                Max = Menu_Items.Length - 1;

            for (int i=0; i<Max; i++)
            {
                if (Menu_Items[i] == "Music")
                {
                    if (Music_Is_On) spriteBatch.DrawString(Font, Menu_Items[i] + " (on)", new Vector2(X, i * Y + Start_Y), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    else spriteBatch.DrawString(Font, Menu_Items[i] + " (off)", new Vector2(X, i * Y + Start_Y), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
                else spriteBatch.DrawString(Font, Menu_Items[i], new Vector2(X, i * Y + Start_Y), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);

                if (i == Menu_Selection) spriteBatch.Draw(image_menu_pointer, new Vector2(X - image_menu_pointer.Width - 5 + (float)Math.Sin(Pulse), i * Y + Start_Y - image_menu_pointer.Height / 2), Color.White);
            }

        }

        /// <summary>
        /// Runs at the switch to the cover browser and reloads its textures. It centres the
        /// carousel on index 28 (56 / 2). Each thumbnail gets (1280 - 128) / 56 = 20 px, from
        /// integer division, and scale 20 / 1280 = 0.015625.
        /// </summary>
        void MIROVIA_Init()
        {
            image_mirovia_back = Content.Load<Texture2D>(@"MIROVIA/mirovia_back");
            image_mirovia_controls = Content.Load<Texture2D>(@"MIROVIA/mirovia_controls");
            image_mirovia_arrow = Content.Load<Texture2D>(@"MIROVIA/mirovia_arrow");
            for (int i = 0; i < image_covers.Length; i++) image_covers[i] = Content.Load<Texture2D>(@"MIROVIA/cover (" + i.ToString() + ")");

            DalsaZaSection.Image = image_covers.Length / 2;

            DalsaZaSection.Width = (1280 - 128) / image_covers.Length;
            DalsaZaSection.Scale = (float)DalsaZaSection.Width / 1280;
        }
        /// <summary>
        /// Steps the carousel slide, starts new slides from input and ramps the zoom. A slide
        /// lowers Move_Duration by |Move_Speed| each frame while Move_Amount gathers Move_Speed,
        /// and it finishes only when Move_Duration lands exactly on 0. So Duration_Max must be a
        /// whole multiple of Speed_Dpad and Speed_LS.
        /// </summary>
        void MIROVIA_Nav()
        {
            Control = GamePad.GetState(Primary_Pad);

            if (DalsaZaSection.Move_Duration > 0)
            {
                DalsaZaSection.Move_Duration -= Math.Abs(DalsaZaSection.Move_Speed);
                DalsaZaSection.Move_Amount += DalsaZaSection.Move_Speed;

                if (DalsaZaSection.Move_Duration == 0)
                {
                    // A negative speed, from right input, ends on the next index; a positive speed
                    // ends on the previous one. Both wrap across the 56 covers, for example 55 to
                    // 0.
                    if (DalsaZaSection.Move_Speed < 0)
                    {
                        DalsaZaSection.Image++;
                        if (DalsaZaSection.Image > image_covers.Length - 1) DalsaZaSection.Image = 0;
                    }
                    else
                    {
                        DalsaZaSection.Image--;
                        if (DalsaZaSection.Image < 0) DalsaZaSection.Image = image_covers.Length - 1;
                    }
                    DalsaZaSection.Move_Amount = 0;
                }
            }
            else
            {
                DalsaZaSection.Move_Amount = 0;
            }

            // A new slide starts only when no slide is running and the zoomed cover has fully
            // shrunk (Zoom_Timer 0). A held direction starts the next slide as soon as the last
            // one ends.
            if (Control.DPad.Left == ButtonState.Pressed)
            {
                if (DalsaZaSection.Zoom_Timer == 0 && DalsaZaSection.Move_Duration == 0)
                {
                    DalsaZaSection.Move_Duration = DalsaZaSection.Duration_Max;
                    DalsaZaSection.Move_Speed = DalsaZaSection.Speed_Dpad;
                    DalsaZaSection.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.DPad.Right == ButtonState.Pressed)
            {
                if (DalsaZaSection.Zoom_Timer == 0 && DalsaZaSection.Move_Duration == 0)
                {
                    DalsaZaSection.Move_Duration = DalsaZaSection.Duration_Max;
                    DalsaZaSection.Move_Speed = -DalsaZaSection.Speed_Dpad;
                    DalsaZaSection.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.ThumbSticks.Left.X != 0)
            {
                if (DalsaZaSection.Zoom_Timer == 0 && DalsaZaSection.Move_Duration == 0)
                {
                    // Any nonzero stick X counts. Its sign picks the direction, and Speed_LS is
                    // used in place of Speed_Dpad.
                    if (Control.ThumbSticks.Left.X < 0)
                    {
                        DalsaZaSection.Move_Duration = DalsaZaSection.Duration_Max;
                        DalsaZaSection.Move_Speed = DalsaZaSection.Speed_LS;
                        DalsaZaSection.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                    if (Control.ThumbSticks.Left.X > 0)
                    {
                        DalsaZaSection.Move_Duration = DalsaZaSection.Duration_Max;
                        DalsaZaSection.Move_Speed = -DalsaZaSection.Speed_LS;
                        DalsaZaSection.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                }
            }
            else if (Control.Buttons.Back == ButtonState.Pressed)
            {
                if (Old_Control.Buttons.Back == ButtonState.Released)
                {
                    // Back first unzooms an idle zoomed cover. Otherwise it leaves for the title,
                    // but only once the zoom has fully shrunk.
                    if ((DalsaZaSection.Move_Duration == 0 && DalsaZaSection.Is_Zoomed))
                    {
                        DalsaZaSection.Is_Zoomed = false;
                    }
                    else if (DalsaZaSection.Zoom_Timer == 0) FadeTo(state.Title);
                    MySoundBank.PlayCue("click");
                }
            }
            else if (Control.Buttons.A == ButtonState.Pressed)
            {
                // A toggles zoom on its press edge, and only when no slide is running.
                if (DalsaZaSection.Move_Duration == 0 && Old_Control.Buttons.A == ButtonState.Released)
                {
                    if (!DalsaZaSection.Is_Zoomed)
                    {
                        DalsaZaSection.Is_Zoomed = true;
                        DalsaZaSection.Zoom_Timer = 0;
                    }
                    else DalsaZaSection.Is_Zoomed = false;
                    MySoundBank.PlayCue("click");
                }
            }
            else if (Control.Buttons.B == ButtonState.Pressed)
            {
                if (Old_Control.Buttons.B == ButtonState.Released)
                {
                    if ((DalsaZaSection.Move_Duration == 0 && DalsaZaSection.Is_Zoomed))
                    {
                        DalsaZaSection.Is_Zoomed = false;
                    }
                    else if (DalsaZaSection.Zoom_Timer == 0) FadeTo(state.Title);
                    MySoundBank.PlayCue("click");
                }
                
            }

            // Zoom_Timer moves one step per frame toward Zoom_Timer_Max while zoomed and toward 0
            // otherwise. It drives the zoom drawing and blocks new slides until it is back at 0.
            if (DalsaZaSection.Is_Zoomed)
            {
                if (DalsaZaSection.Zoom_Timer < DalsaZaSection.Zoom_Timer_Max) DalsaZaSection.Zoom_Timer++;
            }
            else
            {
                if (DalsaZaSection.Zoom_Timer > 0) DalsaZaSection.Zoom_Timer--;
            }
        }
        /// <summary>
        /// Y1 is the carousel row and Y2 is the thumbnail strip. Covers are placed at x = 640 + (i
        /// - Image) * Duration_Max + Move_Amount, so slots are Duration_Max pixels apart and one
        /// slide moves exactly one slot.
        /// </summary>
        void MIROVIA_Draw()
        {
            int Y1 = 300;
            int Y2 = 154;

            spriteBatch.Draw(image_mirovia_back, Vector2.Zero, Color.White);
            spriteBatch.Draw(image_mirovia_coin, new Vector2(1280 / 2, 934/2), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(1280 / 2, 934/2), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1.0f, SpriteEffects.None, 0);

            spriteBatch.Draw(image_mirovia_bar, new Vector2(1280 / 2 - image_mirovia_bar.Width / 2, Y2 - 82), Color.White);

            spriteBatch.DrawString(Font, Titles[DalsaZaSection.Image], new Vector2(1280 / 2, Y2 - 82 + image_mirovia_bar.Height/2), Color.White, 0, new Vector2(Font.MeasureString(Titles[DalsaZaSection.Image]).X / 2, Font.MeasureString("0").Y / 2),1, SpriteEffects.None, 0);
      
            // Each cover is scaled down by 0.0001 per pixel from the centre. For example, a cover
            // 200 px off centre draws at 0.25 - 0.02 = 0.23. The outgoing and incoming covers
            // blend between that size and 0.3 as the slide progresses.
            for (int i = 0; i < image_covers.Length; i++)
            {
                if (DalsaZaSection.Move_Duration > 0)
                {
                    if (i == DalsaZaSection.Image)
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount, Y1), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.25f - 0.0001f * Math.Abs((1280 / 2) + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount - 1280 / 2), 0.3f, (float)(DalsaZaSection.Move_Duration) / (float)DalsaZaSection.Duration_Max), SpriteEffects.None, 0);
                    else if (DalsaZaSection.Move_Amount < 0 && i == DalsaZaSection.Image + 1)
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount, Y1), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs((1280 / 2) + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount - 1280/2), (float)(DalsaZaSection.Move_Duration) / (float)DalsaZaSection.Duration_Max), SpriteEffects.None, 0);
                    else if (DalsaZaSection.Move_Amount > 0 && i == DalsaZaSection.Image - 1)
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount, Y1), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs((1280 / 2) + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount - 1280/2), (float)(DalsaZaSection.Move_Duration) / (float)DalsaZaSection.Duration_Max), SpriteEffects.None, 0);
                    else
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount, Y1), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), 0.25f - 0.0001f * Math.Abs((1280 / 2) + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount - 1280/2), SpriteEffects.None, 0);
                }
                else
                    spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount, Y1), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), 0.25f - 0.0001f * Math.Abs((1280 / 2) + i * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount - 1280/2), SpriteEffects.None, 0);
            }

            // When idle, the centred cover is drawn again at 0.3, on top of the row. During a
            // slide, the incoming cover (index wrapped) is drawn on top instead, growing from its
            // row size to 0.3 as Move_Duration falls to 0.
            if (DalsaZaSection.Move_Duration == 0) spriteBatch.Draw(image_covers[DalsaZaSection.Image], new Vector2(1280 / 2, Y1), null, Color.White, 0, new Vector2(image_covers[DalsaZaSection.Image].Width / 2, image_covers[DalsaZaSection.Image].Height / 2), 0.3f, SpriteEffects.None, 0);
            else
            {
                int Next;
                if (DalsaZaSection.Move_Speed < 0) Next = DalsaZaSection.Image + 1;
                else Next = DalsaZaSection.Image - 1;
                if (Next < 0) Next = image_covers.Length - 1;
                if (Next > image_covers.Length - 1) Next = 0;
                spriteBatch.Draw(image_covers[Next], new Vector2(1280 / 2 + Next * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount, Y1), null, Color.White, 0, new Vector2(image_covers[Next].Width / 2, image_covers[Next].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs((1280 / 2) + Next * DalsaZaSection.Duration_Max - DalsaZaSection.Image * DalsaZaSection.Duration_Max + DalsaZaSection.Move_Amount - 1280 / 2), (float)(DalsaZaSection.Move_Duration) / (float)DalsaZaSection.Duration_Max), SpriteEffects.None, 0);
            }
            // Draws all 56 thumbnails from x 64 (5% of 1280), each Width px apart, with the arrow
            // under the one at Image.
            for (int i = 0; i < image_covers.Length; i++)
            {
                spriteBatch.Draw(image_covers[i], new Vector2(1280 * 0.05f + i * DalsaZaSection.Width, Y2), null, Color.White, 0, new Vector2(0, image_covers[0].Height / 2), DalsaZaSection.Scale, SpriteEffects.None, 0);
            }
            spriteBatch.Draw(image_mirovia_arrow, new Vector2(1280 * 0.05f + image_covers[0].Width / 2 * DalsaZaSection.Scale + DalsaZaSection.Image * DalsaZaSection.Width, Y2 + image_covers[0].Height / 2 * DalsaZaSection.Scale), null, Color.LightGreen, 0, new Vector2(image_mirovia_arrow.Width / 2, 0), 1, SpriteEffects.None, 0);

            spriteBatch.Draw(image_mirovia_controls, new Vector2(1280 / 2, 720 - 72 - image_mirovia_controls.Height), null, Color.White, 0, new Vector2(image_mirovia_controls.Width / 2, 0), 1, SpriteEffects.None, 0);

            spriteBatch.Draw(image_control_back, new Vector2(1280 - 128 - image_control_back.Width, 720 - 72 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "BACK", new Vector2(1280 - 128 - image_control_back.Width - 5 - Font.MeasureString("BACK").X * 0.75f, 720 - 72 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), .75f, SpriteEffects.None, 0);

            // The zoomed cover moves from the row to the screen centre and grows from 0.3 to full
            // size as Zoom_Timer rises toward Zoom_Timer_Max.
            if (DalsaZaSection.Zoom_Timer > 0) spriteBatch.Draw(image_covers[DalsaZaSection.Image], Vector2.Lerp(new Vector2(1280 / 2, Y1), new Vector2(1280 / 2, 720 / 2), DalsaZaSection.Zoom_Timer / DalsaZaSection.Zoom_Timer_Max), null, Color.White, 0, new Vector2(image_covers[DalsaZaSection.Image].Width / 2, image_covers[DalsaZaSection.Image].Height / 2), MathHelper.Lerp(0.3f, 1f, DalsaZaSection.Zoom_Timer / DalsaZaSection.Zoom_Timer_Max), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Lines are 28 px tall in a 576 px view. Scrolling works only when the text is taller than
        /// the view, at 10 px per frame of full stick. The offset is kept between -(28 * lines -
        /// 576) and 0; for example, 100 lines allow -2224 to 0.
        /// </summary>
        void Awards_Nav()
        {
            Control = GamePad.GetState(Primary_Pad);

            if (Comments.Length * 28 > 576)
            {
                Award_Y += Control.ThumbSticks.Left.Y * 10f;
                Award_Y = MathHelper.Clamp(Award_Y, -28 * Comments.Length + 576, 0);
            }

            // Back or B on its press edge returns to the title.
            if (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released || Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)
            {
                FadeTo(state.Title);
                MySoundBank.PlayCue("click");
            }
        }
        /// <summary>
        /// Draws each line at y = 72 + 28 * i + Award_Y, at 0.65 scale, right of the stick icon.
        /// </summary>
        void Awards_Draw()
        {
            for (int i=0; i<Comments.Length; i++)
            {
                if (72 + i * 28 + Award_Y > 0 && 72 + i * 28 + Award_Y < 1280) spriteBatch.DrawString(Font, Comments[i], new Vector2(128 + image_control_left_stick.Width / 2 + 15, 72 + i * 28 + Award_Y), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
            }
            // Shows an up arrow once the text has scrolled and a down arrow while lines remain
            // below the 576 px view. The stick icon shifts opposite the stick's Y by up to 10 px.
            if (Award_Y < 0) spriteBatch.Draw(image_menu_pointer, new Vector2(128, 72), null, Color.White, MathHelper.ToRadians(-90), new Vector2(image_menu_pointer.Width / 2, image_menu_pointer.Height / 2), 1, SpriteEffects.None, 0);
            if (Comments.Length * 28 + Award_Y > 576) spriteBatch.Draw(image_menu_pointer, new Vector2(128, 720-72), null, Color.White, MathHelper.ToRadians(90), new Vector2(image_menu_pointer.Width / 2, image_menu_pointer.Height / 2), 1, SpriteEffects.None, 0);
            if (Comments.Length * 28 > 576) spriteBatch.Draw(image_control_left_stick, new Vector2(128, 360 + Control.ThumbSticks.Left.Y * -10), null, Color.White, 0, new Vector2(image_control_left_stick.Width / 2, image_control_left_stick.Height / 2), 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Handles input during play on Primary_Pad. A disconnected pad queues a message. Start
        /// pauses play and starts the video. While paused, Start or B resumes and A toggles the
        /// video's volume. Back asks for confirmation in a box titled "WARNING".
        /// </summary>
        void Play_Nav()
        {
            Control = GamePad.GetState(Primary_Pad);

            if (!Control.IsConnected) Error_Call((PlayerIndex)Primary_Pad, "GAMEPAD " + (Primary_Pad + 1).ToString() + " DISCONNECTED", "Your Xbox 360 Gamepad has become disconnected!", new List<string>() {"Ok"}, MessageBoxIcon.Alert);

            if (!Pause)
            {
                if (Control.Buttons.Start == ButtonState.Pressed && Old_Control.Buttons.Start == ButtonState.Released)
                {
                    Pause_Game();
                    MySoundBank.PlayCue("click");
                    player.Play(video);
                }
            }
            else
            {
                if (Control.Buttons.Start == ButtonState.Pressed && Old_Control.Buttons.Start == ButtonState.Released || Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)

                {
                    Old_Control = Control;
                    UnPause_Game();
                    MySoundBank.PlayCue("click");

                }
                else if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                {
                    if (player.Volume == 1) player.Volume = 0;
                    else player.Volume = 1;
                    MySoundBank.PlayCue("click");
                }
                // Cycles from 0 to 30. Play_Draw shows PAUSE while it is below 15, so the word
                // blinks about every 15 frames.
                Pause_Counter++;
                if (Pause_Counter > 30) Pause_Counter = 0;
            }

            if (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released)
            {
                // Error_Show recognizes this box by its "WARNING" title, and button index 1,
                // "Return To Title Screen", stops the video and fades to the title.
                Error_Call((PlayerIndex)Primary_Pad, "WARNING", "QUIT GAME?", new List<string> {"Keep Playing", "Return To Title Screen"}, MessageBoxIcon.Warning);
                MySoundBank.PlayCue("click");
            }
                
        }
        /// <summary>
        /// Draws the pause screen only for a pause the player asked for. A pause forced by the
        /// Guide draws nothing here.
        /// </summary>
        void Play_Draw()
        {

            if (!Pause)
            {
                
            }
            else if (!Guide_Paused)
            {
                // Keeps the last frame when the player stops. Until a first frame exists, the
                // method returns early and only leaves Play_Draw, so Draw still ends the batch.
                if (player.State != MediaState.Stopped) videoTexture = player.GetTexture();
                if (videoTexture != null) spriteBatch.Draw(videoTexture, new Vector2(640, 360), null, Color.White, 0, new Vector2(videoTexture.Width / 2, videoTexture.Height / 2), 1, SpriteEffects.None, 0);
                else return;
                

                // The bar, prompts and icons are placed relative to the video's bottom edge, which
                // is centred at (640, 360).
                spriteBatch.Draw(image_mirovia_bar, new Vector2(640 - image_mirovia_bar.Width / 2, 360 + videoTexture.Height / 2 - image_mirovia_bar.Height / 2), Color.White);
                if (Pause_Counter < 15) spriteBatch.DrawString(Font, "PAUSE", new Vector2(640 - Font.MeasureString("PAUSE").X/2, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.Yellow);

                spriteBatch.Draw(image_control_b, new Vector2(1280 - 128 - image_control_b.Width, 360+ videoTexture.Height/2 - image_control_b.Height / 2), Color.White);
                
                spriteBatch.DrawString(Font, "RETURN TO GAME", new Vector2(1280 - 128 - image_control_b.Width - 5 - Font.MeasureString("RETURN TO GAME").X, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White);

                spriteBatch.Draw(image_control_back, new Vector2(128, 360 + videoTexture.Height/2 - image_control_back.Height / 2), Color.White);
                spriteBatch.DrawString(Font, "QUIT GAME", new Vector2(128 + image_control_back.Width + 5, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White);

                spriteBatch.Draw(image_video_title, new Vector2(640, 72), null, Color.White, 0, new Vector2(image_video_title.Width / 2, 0), 1, SpriteEffects.None, 0);
                
                spriteBatch.Draw(image_control_a, new Vector2(128 + image_control_a.Width / 2, 72 + image_control_a.Height / 2), null, Color.White, 0, new Vector2(image_control_a.Width / 2, image_control_a.Height / 2), 1, SpriteEffects.None, 0);
                if (player.Volume == 0) spriteBatch.Draw(image_volume0, new Vector2(128 + image_control_a.Width + 5, 72 + image_control_a.Height / 2), null, Color.White, 0, new Vector2(0, image_volume0.Height / 2), 1, SpriteEffects.None, 0);
                else spriteBatch.Draw(image_volume1, new Vector2(128 + image_control_a.Width + 5, 72 + image_control_a.Height / 2), null, Color.White, 0, new Vector2(0, image_volume1.Height / 2), 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Caches each row's Score1 text and sets each name to 0.75 scale. It runs on entering the
        /// table and after Load_Set.
        /// </summary>
        void Highscores_Init()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Display[i] = Highscore.Score[i].Score1.ToString();
                Highscore.Scale[i] = 0.75f;
            }
        }
        void Highscores_Nav()
        {
            Control = GamePad.GetState(Primary_Pad);

            // While a save is counting down, leaving the table is blocked, and Highscores_Draw
            // hides the Back hint.
            if (SaveGameRequested == 0)
                if (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released || Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)
                {
                    FadeTo(state.Title);
                    MySoundBank.PlayCue("click");
                }
        }
        /// <summary>
        /// Names are right-aligned at x 540 (origin at full width), scores centred at 640 and
        /// chains left-aligned at 740. Rows are 42 px apart from y 255.
        /// </summary>
        void Highscores_Draw()
        {
            spriteBatch.DrawString(Font, "NAME", new Vector2(540, 213), new Color(128, 0, 0), 0, new Vector2(Font.MeasureString("NAME").X, Font.MeasureString("0").Y / 2), .6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "SCORE", new Vector2(640, 213), new Color(128, 0, 0), 0, new Vector2(Font.MeasureString("SCORE").X / 2, Font.MeasureString("0").Y / 2), .6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "CHAIN", new Vector2(740, 213), new Color(128, 0, 0), 0, new Vector2(0, Font.MeasureString("0").Y / 2), .6f, SpriteEffects.None, 0);
            
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                spriteBatch.DrawString(Font, Highscore.Score[i].Name, new Vector2(540, i * 42 + 255), Color.White, 0, new Vector2(Font.MeasureString(Highscore.Score[i].Name).X, Font.MeasureString("0").Y / 2), Highscore.Scale[i], SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Highscore.Display[i], new Vector2(640, i * 42 + 255), Color.White, 0, new Vector2(Font.MeasureString(Highscore.Display[i]).X / 2, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Highscore.Score[i].Score2.ToString(), new Vector2(740, i * 42 + 255), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }

            if (SaveGameRequested == 0)
            {
                spriteBatch.Draw(image_control_back, new Vector2(1280 - 128 - image_control_back.Width, 720 - 72 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "BACK", new Vector2(1280 - 128 - image_control_back.Width - 5 - Font.MeasureString("BACK").X * .75f, 720 - 72 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), .75f, SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// Handles the name entry for a new highscore. If Score1 beats the last entry, it opens the
        /// keyboard on Primary_Pad, stores the entry and re-sorts. On the next call with no request
        /// pending, New clears, so Entered triggers a 30-frame save and a fade to the table.
        /// Without a new score, it fades to the title.
        /// </summary>
        void Highscores_Name_Entry()
        {
            if (Highscore.Keyboard_Result == null)
            {
                Highscore.New = false;

                if (!Highscore.Entered)
                {
                    if (Score1 > Highscore.Score[Highscore.Score.Length - 1].Score1)
                    {
                        Highscore.Entered = true;
                        Highscore.New = true;
                    }
                }
            }

            if (Highscore.New == false && Highscore.Entered)
            {
                Highscore.Entered = false;
                SaveGameRequested = 30;
            }

            if (Highscore.New)
            {
                if (Highscore.Keyboard_Result == null)
                {
                    try
                    {
                        if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null) Highscore.Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", "Player " + (Primary_Pad + 1), null, null);
                        else Highscore.Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag, null, null);
                    }
                    catch
                    {
                        // If the keyboard cannot be opened, Entered is cleared, so the next call
                        // checks the score again and retries.
                        Highscore.Entered = false;
                    }
                }
                else
                {
                    if (Highscore.Keyboard_Result.IsCompleted)
                    {
                        string input = Guide.EndShowKeyboardInput(Highscore.Keyboard_Result);
                        // A cancelled keyboard returns null. The gamertag, or "Player N" for a pad
                        // without a profile, is used instead.
                        if (input == null)
                        {
                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null) input = "Player " + (Primary_Pad + 1);
                            else input = Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag;
                        }

                        // Keeps the first 15 characters. A 20-character name becomes its first 15.
                        if (input.Length > 15) input = input.Remove(15, input.Length - 15);

                        // The last, lowest slot is overwritten, then the table is sorted by Score1
                        // from high to low. List.Sort is not stable, so entries with equal Score1
                        // may change their order.
                        if (Score1 > Highscore.Score[Highscore.Score.Length - 1].Score1)
                        {
                            Highscore.Score[Highscore.Score.Length - 1].Name = input;
                            Highscore.Score[Highscore.Score.Length - 1].Score1 = Score1;
                            Highscore.Score[Highscore.Score.Length - 1].Score2 = Score2;
                            List<score> temporder = new List<score>();
                            for (int i = 0; i < Highscore.Score.Length; i++) temporder.Add(Highscore.Score[i]);
                            temporder.Sort((s1, s2) => s2.Score1.CompareTo(s1.Score1));
                            for (int i = 0; i < Highscore.Score.Length; i++) Highscore.Score[i] = temporder[i];
                        }

                        Highscore.Keyboard_Result = null;
                    }
                }
            }
            if (Highscore.New == false || SaveGameRequested == 30)
            {
                if (SaveGameRequested == 30) FadeTo(state.Highscores);
                else FadeTo(state.Title);
            }
        }
        
        /// <summary>
        /// Only records the request. Nothing changes until FadeScreen runs in Draw, and a second
        /// call before the switch replaces TargetState.
        /// </summary>
        void FadeTo(state next_state)
        {
            TargetState = next_state;
            Fade_Target = Fade_Speed;
        }
        /// <summary>
        /// Held still while a save countdown runs. Fade rises by one per frame. When it reaches
        /// Fade_Target, State switches, the new state's init runs and the target drops to 0, so
        /// Fade then falls back one per frame. At rest, it decrements and clamps back to 0.
        /// </summary>
        void FadeScreen()
        {
             if (SaveGameRequested == 0)
            {
                if (Fade < Fade_Target)
                {
                    Fade++;
                    if (Fade >= Fade_Target)
                    {
                        Fade = Fade_Target;
                        State = TargetState;
                        if (State == state.MIROVIA) MIROVIA_Init();
                        if (State == state.Title) Init_Title();
                        if (State == state.Play) Init_Level();
                        if (State == state.Highscores) Highscores_Init();

                        Fade_Target = 0;
                    }

                }
                else if (Fade >= Fade_Target)
                {
                    Fade--;
                    if (Fade <= Fade_Target) Fade = Fade_Target;
                }
            }
        }

        /// <summary>
        /// Creates fresh score objects for both the live table and the save data, so later copies
        /// between them change fields rather than references.
        /// </summary>
        void Init_Game()
        {
            if (Guide.IsTrialMode) I_Bought_The_Game = false;

            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Score[i] = new score();
                savegamedata.Scores[i] = new score();
            }

            // Moves Guide notifications to the bottom centre of the screen.
            Guide.NotificationPosition = NotificationPosition.BottomCenter;
        }
        /// <summary>
        /// Runs on every switch to the title. The storage device is forgotten only when returning
        /// to Press Start. The title music restarts from the beginning each time.
        /// </summary>
        void Init_Title()
        {
            if (Press_Start)
            {
                StorageDeviceSelected = false;
                Storage_Device = null;
                Storage_Container = null;
                Container_Result = null;
            }
            Menu_Selection = 0;
            State = state.Title;
            Pause = false;
            Guide_Paused = false;

            Music.Stop(AudioStopOptions.Immediate);
            Music = MySoundBank.GetCue("music_title");
            Music.Play();
        }
        /// <summary>
        /// Runs on the switch to play. It clears any pause and swaps in the play music cue from the
        /// start.
        /// </summary>
        void Init_Level()
        {
            Pause = false;
            Guide_Paused = false;

            Music.Stop(AudioStopOptions.Immediate);
            Music = MySoundBank.GetCue("music_play");
            Music.Play();
        }
        /// <summary>
        /// Pauses only a cue that is playing, so the cue is not paused twice. The video is started
        /// by Play_Nav, not here.
        /// </summary>
        void Pause_Game()
        {
            if (Music.IsPlaying) Music.Pause();
            Pause = true;
        }
        /// <summary>
        /// Resumes only a paused cue, clears both pause flags and stops the pause video.
        /// </summary>
        void UnPause_Game()
        {
            if (Music.IsPaused) Music.Resume();
            Pause = false;
            Guide_Paused = false;
            player.Stop();
        }

        /// <summary>
        /// Fills the single pending message. Requested tells Error_Show that the box still has to
        /// be opened once the Guide is free.
        /// </summary>
        void Error_Call(PlayerIndex player, string title, string text, List<string> buttons, MessageBoxIcon alert)
        {
            Error.Player = player;
            Error.Show = true;
            Error.Requested = true;
            Error.Title = title;
            Error.Text = text;
            Error.Buttons = buttons;
            Error.Alert = alert;
        }
        /// <summary>
        /// Opens the queued box when the Guide is hidden and then polls it each frame. If
        /// BeginShowMessageBox throws, Requested stays true and the next frame retries. Handling
        /// depends on the title: "WARNING" uses the answer, the storage titles reset the load
        /// flags, and all others are just ended.
        /// </summary>
        void Error_Show()
        {
            if (Error.Show)
            {
                if (!Guide.IsVisible && Error.Requested)
                {
                    try
                    {
                        Error.Result = Guide.BeginShowMessageBox(Error.Player, Error.Title, Error.Text, Error.Buttons, 0, Error.Alert, null, null);
                        Error.Requested = false;
                    }
                    catch { }
                }

                if (!Error.Requested && Error.Result.IsCompleted)
                {
                    int? response = null;
                    if (Error.Title == "WARNING")
                    {
                        response = Guide.EndShowMessageBox(Error.Result);
                        if (response != null)
                        {
                            // The answer is the button index, so 1 means "Return To Title Screen"
                            // from Play_Nav's list.
                            if (response == 1)
                            {
                                player.Stop();
                                FadeTo(state.Title);
                            }
                        } 
                    }
                    else if (Error.Title == "Select Storage Device" || Error.Title == "Memory Unit Removed")
                    {
                            // Clearing DataLoaded and StorageDeviceSelected makes Check_Profile
                            // open the selector again. No_Load also hides the LOADING overlay.
                            if (Error.Title == "Memory Unit Removed") Error.No_Load = true;
                            DataLoaded = false;
                            StorageDeviceSelected = false;
                    }
                    else Guide.EndShowMessageBox(Error.Result);

                    Error.Show = false;
                }
            }
        }


        /// <summary>
        /// Runs when the save countdown reaches 1. It blocks on the container open, deletes any
        /// existing file, then writes the whole table as XML after Save_Set copies it in. Any
        /// exception, including a missing device, shows a Save Failed message instead.
        /// </summary>
        void SaveData()
        {
            try
            {
                IAsyncResult result = Storage_Device.BeginOpenContainer(File_Name, null, null);
                result.AsyncWaitHandle.WaitOne();
                using StorageContainer container = Storage_Device.EndOpenContainer(result);
                result.AsyncWaitHandle.Close();

                string file_name = File_Name + ".sav";

                if (container.FileExists(file_name)) container.DeleteFile(file_name);
                using Stream stream = container.CreateFile(file_name);
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                Save_Set();

                serializer.Serialize(stream, savegamedata);
                stream.Close();
                container.Dispose();
            }
            catch { Error_Call((PlayerIndex)Primary_Pad, "Save Failed", "Your highscores could not be saved to the Storage Device.", new List<string>() {"Ok"}, MessageBoxIcon.Warning); }
        }
        /// <summary>
        /// Check_Profile calls it on each idle frame until DataLoaded. The first call opens the
        /// device selector. Later calls wait for the selector to finish, then open the container
        /// synchronously and either read the save or create it. Any exception shows a message and
        /// returns to the Press Start title.
        /// </summary>
        void LoadData()
        {
            try
            {
                if (!StorageDeviceSelected)
                {
                    Selector_Result = StorageDevice.BeginShowSelector((PlayerIndex)Primary_Pad, null, null);
                    StorageDeviceSelected = true;
                }
                else if (Selector_Result.IsCompleted)
                {
                    // A device chosen earlier is reused, and EndShowSelector is called only when
                    // none is set.
                    if (Storage_Device == null) Storage_Device = StorageDevice.EndShowSelector(Selector_Result);

                    Container_Result = Storage_Device.BeginOpenContainer(File_Name, null, null);
                    Container_Result.AsyncWaitHandle.WaitOne();
                    Storage_Container = Storage_Device.EndOpenContainer(Container_Result);
                    Container_Result.AsyncWaitHandle.Close();
                    
                    string file_name = File_Name + ".sav";

                    if (!Storage_Container.FileExists(file_name))
                    {
                        // A missing save is created empty, the table is reset and a save is
                        // requested. SaveData later deletes this empty file and writes the full
                        // table.
                        Stream stream = Storage_Container.CreateFile(file_name);
                        Create_Set();
                        SaveGameRequested = 30;
                        stream.Close();
                        Storage_Container.Dispose();
                        DataLoaded = true;
                    }
                    else
                    {
                        using Stream stream = Storage_Container.OpenFile(file_name, FileMode.Open);
                        XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                        // Replaces savegamedata with the deserialized object, so its Scores array
                        // comes from the file. Load_Set then reads it by index.
                        savegamedata = (SaveGameData)serializer.Deserialize(stream);
                        Load_Set();
                        stream.Close();
                        Storage_Container.Dispose();
                        DataLoaded = true;
                    }
                }
            }
            catch 
            {
                if (Storage_Container != null) Storage_Container.Dispose();
                Error_Call((PlayerIndex)Primary_Pad, "Load Cancelled", "A Storage Device is required to play this game.  If the Storage Device was not removed, your SAVE file may have become corrupted.  Return to the Dashboard and delete " + File_Name + " from your Storage Device", new List<string>() {"Ok"}, MessageBoxIcon.Warning);
                Press_Start = true;
                FadeTo(state.Title);
            }
        }
        /// <summary>
        /// Resets every live entry in place to placeholder names and zero scores, keeping the score
        /// objects from Init_Game.
        /// </summary>
        void Create_Set()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Score[i].Name = "........";
                Highscore.Score[i].Score1 = 0;
                Highscore.Score[i].Score2 = 0;
            }
        }
        /// <summary>
        /// Copies the loaded entries field by field into the live table, then refreshes the cached
        /// display strings.
        /// </summary>
        void Load_Set()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Score[i].Name = savegamedata.Scores[i].Name;
                Highscore.Score[i].Score1 = savegamedata.Scores[i].Score1;
                Highscore.Score[i].Score2 = savegamedata.Scores[i].Score2;
            }
            Highscores_Init();
        }
        /// <summary>
        /// Copies the live table into the serialized array field by field just before SaveData
        /// writes it.
        /// </summary>
        void Save_Set()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                savegamedata.Scores[i].Name = Highscore.Score[i].Name;
                savegamedata.Scores[i].Score1 = Highscore.Score[i].Score1;
                savegamedata.Scores[i].Score2 = Highscore.Score[i].Score2;
            }
        }

        /// <summary>
        /// Runs only with Uses_Data after Start. With no profile on Primary_Pad, it returns to the
        /// title and opens a one-pane sign-in. A guest profile gets a message instead. Otherwise it
        /// drives LoadData until the data is ready, then returns to Press Start if the device
        /// disconnects.
        /// </summary>
        void Check_Profile()
        {
            if (Uses_Data)
            {
                if (!Press_Start && State != state.Load)
                {
                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null || Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsGuest)
                    {
                        Press_Start = true;
                        FadeTo(state.Title);
                        if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsGuest) Error_Call((PlayerIndex)Primary_Pad, "Guest Profile", "This game cannot be played using a GUEST profile.", new List<string> { "Ok" }, MessageBoxIcon.Warning);
                        else Guide.ShowSignIn(1, false);
                    }
                    else if (!DataLoaded) LoadData();
                    else if (!Storage_Device.IsConnected)
                    {
                        Press_Start = true;
                        FadeTo(state.Title);
                    }
                }
            }
        }
        /// <summary>
        /// Once the Guide no longer reports trial mode, the selection jumps to 0 because the unlock
        /// item disappears. The latch stops this from repeating every frame.
        /// </summary>
        void Check_Trial_Mode()
        {
            if (!Guide.IsTrialMode && !I_Bought_The_Game)
            {
                Menu_Selection = 0;
                I_Bought_The_Game = true;
            }
        }
    }
}

/*
 * Runs an XNA game in which the player presses A to heckle a performer on stage. The performer's
 * spoken clips play through MediaPlayer, and each heckle raises a tolerance meter and the score
 * until he breaks or finishes his routine. Update and Draw dispatch on State to one Nav and one
 * Draw method per screen. Screen changes go through FadeTo, and FadeScreen, driven from Draw, runs
 * the target screen's init method at full black. Highscores live in Highscore and are copied to
 * and from SaveGameData, which is XML-serialized to a storage container. Messages are queued by
 * Error_Call and shown by Error_Show, and while one is pending it blocks all screen input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace The_Heckler
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        
        /// <summary>
        /// Control holds the gamepad state that this frame's Nav method read. Update copies it into
        /// Old_Control at the end of every frame, so comparing the two finds a button that went
        /// from released to pressed since the last frame.
        /// </summary>
        private GamePadState Control = new GamePadState();
        private GamePadState Old_Control = new GamePadState();
        
        /// <summary>
        /// Starts at state.Load so the first frames only show the upsell image while Load counts
        /// down. Every later screen change goes through FadeTo, except the menu's Play item, which
        /// sets State directly.
        /// </summary>
        private state State = state.Load; // state for current game screen
        /// <summary>
        /// Screen that FadeScreen moves State to once the fade-out reaches full black. Draw also
        /// reads it to show LOADING before the cover-flow screen's slow texture load.
        /// </summary>
        private state TargetState;        // state for screen fade
        
        /// <summary>
        /// Pending message box. While its Show flag is set, Update calls Error_Show and skips all
        /// screen navigation, so one message blocks input until it is closed.
        /// </summary>
        private error Error = new error();

        /* Storage Device Stuff
        */
        private SpriteFont Font;
        private SpriteFont Font2;
        /// <summary>
        /// Becomes true once LoadData has read or created the save file. When Uses_Data is on, the
        /// title menu stays hidden and inert until then.
        /// </summary>
        private bool DataLoaded;
        private StorageDevice Storage_Device;
        private StorageContainer Storage_Container;
        /// <summary>
        /// Selector_Result tracks the storage-device selector that LoadData begins; later calls
        /// poll it until it completes. Container_Result is the pending container open.
        /// </summary>
        private IAsyncResult Selector_Result;
        private IAsyncResult Container_Result;
        /// <summary>
        /// False means LoadData must still open the device selector. Menu_Move, Init_Title,
        /// Title_Nav and Error_Show clear it to force a new selection.
        /// </summary>
        private bool StorageDeviceSelected;
        /// <summary>
        /// Countdown in Update frames. Setting it to 30 requests a save, and SaveData runs on the
        /// frame it reads 1. While it is above zero, screen navigation and FadeScreen are suspended
        /// and Draw shows SAVING.
        /// </summary>
        private int SaveGameRequested; // 30 frames before firing a save game routine
        /// <summary>
        /// Root object that XmlSerializer writes to and reads from the save file.
        /// </summary>
        public class SaveGameData
        {
            /// <summary>
            /// Ten slots. Init_Game, Load_Set and Save_Set index it with Highscore.Score.Length, so
            /// both tables must have the same length.
            /// </summary>
            public score[] Scores = new score[10];
        }
        private SaveGameData savegamedata = new SaveGameData();
        /// <summary>
        /// Used as the storage container name and, with .sav appended, as the file name inside that
        /// container.
        /// </summary>
        private string File_Name = "The_Heckler_Save";
        /// <summary>
        /// True while the title screen waits for Start. Once a pad presses Start it becomes false
        /// and that pad becomes Primary_Pad, which every other screen reads exclusively.
        /// </summary>
        private bool Press_Start = true;
        /// <summary>
        /// When false, the storage selector, the profile checks and the SAVING and LOADING banners
        /// are skipped, and the menu appears right after Start.
        /// </summary>
        private bool Uses_Data = true;

        /* Audio Stuff
        */
        private AudioCategory Volume;
        private AudioEngine MyAudioEngine;
        private WaveBank MyWaveBank;
        private SoundBank MySoundBank;
        private Cue Music;

        /* Recourses
        */
        private Texture2D image_title;
        
        /// <summary>
        /// Plain texture stretched over rectangles and tinted, used for the screen fade, the stage
        /// fade overlays and the tolerance bar.
        /// </summary>
        private Texture2D image_box;
        
        private Texture2D image_sdg_bar,
                          image_sdg_back,
                          image_sdg_arrow,
                          image_sdg_controls,
                          image_sdg_logo,
                          image_sdg_coin;
        
        private Texture2D image_control_a,
                          image_control_b,
                          image_control_back,
                          image_control_left_stick;
        
        private Texture2D image_menu_pointer;
        
        private Texture2D videoTexture;
        private Texture2D image_volume0,
                          image_volume1,
                          image_video_title,
                          image_upsell;
        /// <summary>
        /// Fade counts frames of black overlay from 0 up to Fade_Speed. Fade_Target is Fade_Speed
        /// while fading out and 0 while fading back in or idle.
        /// </summary>
        private int Fade;
        private int Fade_Target;
        /// <summary>
        /// Back_Pressed stops the title screen from exiting on Back until every pad has released
        /// Back. I_Bought_The_Game records that Check_Trial_Mode has already handled the switch out
        /// of trial mode.
        /// </summary>
        private bool Back_Pressed, I_Bought_The_Game;
        
        private bool Pause;
        /// <summary>
        /// Marks a pause caused by the system guide opening during play. Closing the guide lifts
        /// only this kind of pause, not one the player chose with Start.
        /// </summary>
        private bool Guide_Paused;
        /// <summary>
        /// Zero-based pad index taken at Press Start. It is cast to PlayerIndex for input, profile,
        /// keyboard and message-box calls.
        /// </summary>
        private int Primary_Pad;
        private int Fade_Speed = 15; // 1/4 second
        private int Splash_Counter;
        
        /// <summary>
        /// Menu_Move compares the selected string with these exact labels, so a rename needs the
        /// matching test changed too. The last item is shown and reachable only in trial mode.
        /// </summary>
        private string[] Menu_Items = new string[] { "Play", 
                                                     "Highscores", 
                                                     "Music",
                                                     "See ALL our Games!", 
                                                     "Awards and Accolades", 
                                                     "Unlock Full Game" };
        private int Menu_Selection;
        
        /// <summary>
        /// Phase in radians fed to Math.Sin for the PRESS START pulse and the menu pointer wobble.
        /// It grows by 0.1 per title frame.
        /// </summary>
        private float Pulse;
        /// <summary>
        /// Rotation in degrees of the coin sprite. It advances one degree per Update on the splash
        /// and cover-flow screens and wraps to 0 at 360.
        /// </summary>
        private float Coin;

        /// <summary>
        /// Plays the pause-screen video. Its Volume doubles as the mute state that the speaker icon
        /// shows.
        /// </summary>
        private VideoPlayer player = new VideoPlayer();
        private bool Music_Is_On = true;

        /// <summary>
        /// Vertical scroll offset of the comment list: 0 at the top, and negative as the list
        /// scrolls up.
        /// </summary>
        private float Award_Y;
        private Video video;

        /// <summary>
        /// SDG_Draw indexes this with SDG.Image alongside image_covers, so entry i must match cover
        /// i. Both hold 59 entries.
        /// </summary>
        private string[] Titles = new string[] {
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
            "Sins of the Flesh",
            "One Finger Death Punch",
            "Learn To Eat",
            "The Heckler"
        };
        /// <summary>
        /// Filled by SDG_Init from content files numbered from 0, each time the cover-flow screen
        /// is entered.
        /// </summary>
        private Texture2D[] image_covers = new Texture2D[59];
        /// <summary>
        /// Each element is one drawn line, 28 pixels tall. Empty strings are blank lines between
        /// entries, and the array length alone sets the scroll range in Awards_Nav.
        /// </summary>
        private string[] Comments = new string[] {
            "Bloody Mary sucked.", "",
            "That's why they're DalsaZa, they weren't good enough for gold.", "",
            "Can't you read your own list here?  No one likes you.", "",
            "You guys get your kicks making pathetic 'games' while hurting the reputation of XBLIG, driving away",
            "potential customers, and making indie developers leave the service.  You've gotten away with it for far",
            "too long.  Biggest trolls on the internet.  Your memberships should be banned.", "",
            "Toadman is the most depressing game ever on multiple levels.", "",
            "Damn you DalsaZa Games. I hate you so much.", "",
            "Unfortunately, DalsaZa Games often choose to make garbage games in an effort to (I assume this is",
            "their master plan) fund more dedicated efforts.", "", 
            "Why do you have an awards and accolades section when you haven't won anything?", "",
            "I would like to think we're all adults here, but that's probably giving DalsaZa Games too much credit.",
            "They make titles with attention-grabbing names and “mature” themes and it lures people in, at least for",
            "a demo. Once they see the shoddy graphics and horrible gameplay, or that the “adult games” have",
            "dialog that sounds like a recess time conversation among third graders, they not only quit the game, but",
            "they leave the entire channel.", "",
            "Homeless was like a crappy student film.", "",
            "I would say your awards and accolades section is your worst idea, but your game Why Did I Guy This was",
            "your worst idea ever.", "",
            "Why do you torture us with your games that aren't funny?  You're not funny.", "",
            "Screw you and your garbage games!", "",
            "Cassie's Animal Sounds is the worst game I've ever played.", "",
            "Why instead of making so many games take your time develop a good decent idea and make one good",
            "full game with all your talent.  Make it something you enjoy and love.  Make it with awesome",
            "graphics fun gameplay.  Make a detective game a third person or something.  Think of something cool.", "",
            "I'm going to do whatever I can to stop you because evil like you must be destroyed.", "",
            "Why does this company even exist...? *face palm*", "",
            "They want you to be curious and download, then pay for it. They're an entire company of TROLLS!", "",
            "I look forward to 'No, Luca, quit farting on girls!' In which you play as an attractive but secretly gay man",
            "who has to ward off girls by squeezing farts out of his cat.", "",
            "Anything by DalsaZa Games should be lumped into the 'avoid' category. This is important, because",
            "they have a lot of 'games' up in there.", "",
            "I have so many bones to pick with this game.  Giggity", "",
            "I blame DalsaZa Games for the overall state of XBLIG and the poor sales of every hard-working",
            "developer who put all their effort into making a good game.", "",
            "When will you learn that you'll never be funny?", "",
            "DalsaZa Games is ruining indie games with shovel-ware and Apps, that their 'games' have no use",
            "outside of novelty.", "",
            "I wish indie games had a dictator who could just fail all of DalsaZa Games for not meeting my own",
            "personal standards.", "",
            "When will I see a sequel to Murder on Snake Road?  It's the worst game ever made.", "",
            "This list is exactly why DalsaZa Games won't win any REAL awards or accolades.", "",
            "We all must STOP talking about these spammers.  Any attention, even bad, help them to survive.  So", 
            "let's talk only of the good games, or at least the ones who can really be called as 'games'.", "",
            "I'm like a hero of indie games and I will spend all my time making your life difficult because I personally",
            "don't like you guys at DalsaZa Games.", "",
            "Don't like you guys at DalsaZa Games.", "",
            "Sad part is that DalsaZa Games pride themselves on bad indie games. And because people buy their",
            "games because they are bad, they continue to make more bad games.", "",
            "DalsaZa Games is taking a break from trying to figure out who fornicated with whom and wants you",
            "to start smashing faces with One Finger Death Punch.", "",
            "For a dollar you would expect a less than perfect video game, but 'No Luca No' isn't even worth",
            "anything! All you do is use your right thumb-stick to push a cat away from cereal, and that's all. The",
            "game is very repetitive, very boring and very very awful.  Don't waste any money on this garbage.", "",
            "They put out crappy games as often as they can, with a few spurts of half decent games. One of their",
            "games is literally called 'Virtual money plant'.", "",
            "Wow, DalsaZa Games is just a joke.", "",
            "My god, the game I made in grade 10 computers using Turing was better than this!", "",
            "I made the same mistake of painting the Xbox Live Indie Game scene with the broad brush",
            "from developers like DalsaZa Games.", "",
            "These guys at DalsaZa say they have no experience in making games after releasing 30. Very funny",
            "but one day, they'll need to find another excuse.", "",
            "This game was horrible.", "",
            "The world will end if DalsaZa ever wins a real award.", "",
            "A drinking game?  I don't even think booze would save this one.", "",
            "I wasted a dollar on this.  I must be crazy.", "",
            "I review games, but I'll never review a DalsaZa Game because it's a waste of time.", "",
            "What the hell is wrong with you? Are you guys that self-centered that you don't care who",
            "you hurt as long as you have your laughs?", "",
            "Do you think this awards and accolades section will make me like you more?  No, I hate you more.", "",
            "I think your games are complete rubbish, don't tell anyone I said that though.", "",
            "I feel bad for anyone who wasted their time downloading this demo.", "",
            "I spend my time failing DalsaZa's games in peer review because I'm making the world a better place.",
            "Like a super hero.", "",
            "I've played a few of your games, and found them all to be unmitigated pieces of garbage.", "",
            "You will never win an award, that's the real funny part about all this.", "",
            "DalsaZa Games are scam artists.", "",
            "This section just shows us how childish you real are.  It's amazing that a 10 year old can even make a",
            "game.  Bravo!", "",
            "You guys act like kids, spam the marketplace with stuff you know to be worthless or intentionally",
            "unentertaining, and worst of all, drown out other people's hard work just for laughs.  Shame on you.", ""
        };

        // Texture2D Heckler
        private Texture2D image_chairs,
                          image_audience, 
                          image_theheckler,
                          image_jacket;
        /// <summary>
        /// Index 0 is the idle pose, drawn whenever no heckle cue is playing. Indices 1 to 6 are
        /// the heckling poses that Heckler_Move chooses from.
        /// </summary>
        private Texture2D[] image_heckler = new Texture2D[7];
        
        private Texture2D image_front_eyes_open,
                          image_front_eyes_open2,
                          image_front_blink,
                          image_front_mouth_open;
        /// <summary>
        /// Three brow variants indexed by Actor.Brow_Frame, which Actor_Move picks from 0 to 2.
        /// </summary>
        private Texture2D[] image_front_brow = new Texture2D[3];

        private Texture2D image_cloth_side,
                          image_naked_side,
                          image_side_eye,
                          image_side_eye2,
                          image_side_blink,
                          image_side_mouth_open,
                          image_side_brow;

        private Texture2D image_cloth_front1,
                          image_cloth_front2,
                          image_naked_front1,
                          image_naked_front2;
        private Texture2D image_turn1,
                          image_turn2;
        
        private Texture2D image_pupil,
                          image_stage,
                          image_curtain;

        /// <summary>
        /// Spoken clips, one at a time through MediaPlayer. say_mono is the clothed routine,
        /// say_naked the routine after the jacket comes off, and say_reaction the replies to
        /// heckles. Actor_Move changes phase when Speech_Position reaches an array's length, so the
        /// lengths also set how long each phase lasts.
        /// </summary>
        private Song[] say_reaction = new Song[15];
        private Song[] say_mono = new Song[23];
        private Song[] say_naked = new Song[18];
        /// <summary>
        /// say_broken plays when tolerance reaches its maximum. say_lose plays when the naked
        /// routine runs out.
        /// </summary>
        private Song say_broken, say_lose;
        private actor Actor;
        private heckler Heckler;
        /// <summary>
        /// Current heckle cue. Its IsPlaying state gates new heckles, the actor's reaction and the
        /// heckler pose drawn.
        /// </summary>
        private Cue Heckle;
        /// <summary>
        /// Filled each play frame from MediaPlayer so Actor_Move can size the mouth by how loud the
        /// current clip is.
        /// </summary>
        private VisualizationData Vis = new VisualizationData();
        
        // Meter Stuff
        private Texture2D image_big_a,
                          image_meter_top,
                          image_meter_bottom,
                          image_meter_lose_green,
                          image_meter_lose_red,
                          image_stroke;
        private bool Game_Over;
        /// <summary>
        /// Trial upsell state, set when the trial heckles or the naked timer run out; it pauses
        /// play and waits for A. marketButtonPressed carries that press into the next frame, where
        /// the marketplace is opened.
        /// </summary>
        private bool showMarketplace;
        private bool marketButtonPressed;
        /// <summary>
        /// Set only in trial mode once the actor strips. nakedTimer then counts down frames, and
        /// the flag blocks heckling and hides the A prompt.
        /// </summary>
        private bool startNakedTimer;
        /// <summary>
        /// Frames of stage fade-in, rising from 0 to Stage_Fade_Max at the start of a round and
        /// falling back to 0 after game over. Many checks need it to equal the maximum exactly,
        /// which works because it moves in whole steps of 1.
        /// </summary>
        private float Stage_Fade;
        private float Stage_Fade_Max = 120f; // 2 seconds
        /// <summary>
        /// Score counts up toward Score_Target in steps of Score_Inc, which grows each frame, so
        /// the number on screen climbs faster and faster.
        /// </summary>
        private int Score;
        private int Score_Target;
        private int Score_Inc;
        private int nakedTimer;
        /// <summary>
        /// Heckles left in trial mode. Init_Title sets it to 5 and Heckler_Move spends one per
        /// heckle.
        /// </summary>
        private int trialHeckles;
        
        // Highscores
        private highscore Highscore = new highscore(false);

        // SDG Stuff
        private ZoomState SDG = new ZoomState();

        /// <summary>
        /// Asks for a 1280 by 720 back buffer, which matches the coordinates written into every
        /// Draw method. Also adds the GamerServicesComponent that the Guide and Gamer calls need.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";  
            Components.Add(new GamerServicesComponent(this));
        }
        /// <summary>
        /// Creates the XACT engine, the wave and sound banks and the first two cues before
        /// base.Initialize, which goes on to call LoadContent. The Music category fetched here is
        /// the one the menu mutes.
        /// </summary>
        protected override void Initialize()
        {
            // Initialize Audio
            MyAudioEngine = new AudioEngine("Content\\audio.xgs");
            MyWaveBank = new WaveBank(MyAudioEngine, "Content\\Wave Bank.xwb");
            MySoundBank = new SoundBank(MyAudioEngine, "Content\\Sound Bank.xsb");
            Volume = MyAudioEngine.GetCategory("Music");
            
            Music = MySoundBank.GetCue("music");
            Heckle = MySoundBank.GetCue("heckler1");
            base.Initialize();
        }

        /// <summary>
        /// Loads only the fonts and the upsell image so the Load state has something to draw.
        /// Everything else waits for Load once Load_Wait has run out.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Content.Load<SpriteFont>("TEMPLATE/Font");
            Font2 = Content.Load<SpriteFont>("misc/Font2");
            image_upsell = Content.Load<Texture2D>("TEMPLATE/upsell");
        }
        protected override void UnloadContent()
        {
        }
        
        /// <summary>
        /// Each frame, a pending message box comes first. With no message and the guide closed, a
        /// pending save counts down. Only when no save and no fade are running does the current
        /// screen's Nav method run, followed by the profile and trial checks. Guide-driven pause
        /// and resume, the audio engine update and the Old_Control snapshot happen every frame
        /// regardless.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (Error.Show) Error_Show();
            if (!Error.Show && !Guide.IsVisible)
            {
                // A request of 30 gives 29 frames of the SAVING banner before SaveData runs on the
                // frame the counter reads 1. The counter then drops to 0, and normal updates
                // resume the next frame.
                if (SaveGameRequested > 0)
                {
                    if (SaveGameRequested == 1) SaveData();
                    SaveGameRequested--;
                }
                else
                {
                    // Screens are frozen while any fade runs, so Nav code never acts during a
                    // half-finished screen change.
                    if (Fade == 0 && Fade_Target == 0)
                    {
                        if (State == state.Load) Load();
                        else if (State == state.Splash) Splash_Nav();
                        else if (State == state.Title) Title_Nav();
                        else if (State == state.SDG) SDG_Nav();
                        else if (State == state.Awards) Awards_Nav();
                        else if (State == state.Highscores) Highscores_Nav();
                        else Play_Nav();
                        // Runs after the screen's Nav method, so a sign-out or a removed device
                        // can override what the screen just decided.
                        Check_Profile();
                        Check_Trial_Mode();
                    }
                }
            }

            if (State == state.Splash || State == state.SDG)
            {
                Coin += 1;
                if (Coin == 360) Coin = 0;
            }

            // Pauses only if play is not already paused, so a pause the player chose is not tagged
            // as a guide pause and stays in place when the guide closes.
            if (Guide.IsVisible)
            {
                if (State == state.Play)
                {
                    if (!Pause)
                    {
                        Guide_Paused = true;
                        Pause_Game();
                    }
                }
            }
            if (!Guide.IsVisible)
            {
                if (State == state.Play)
                {
                    if (Pause)
                    {
                        if (Guide_Paused == true)
                        {
                            UnPause_Game();
                        }
                    }
                }
            }

            // Taken after all Nav code, so next frame's edge checks compare against the state this
            // frame actually acted on.
            Old_Control = Control;
            // The XACT engine must be updated every frame for its cues to start, stop and stream.
            MyAudioEngine.Update();
            base.Update(gameTime);
        }
        /// <summary>
        /// Draws the current screen, then the saving or loading banner, then the fade overlay on
        /// top, all within one sprite batch.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            // In the Load state only the upsell image has been loaded so far.
            if (State == state.Load) spriteBatch.Draw(image_upsell, Vector2.Zero, Color.White);
            else if (State == state.Title) Title_Draw();
            else if (State == state.Splash) Splash_Draw();
            else if (State == state.SDG) SDG_Draw();
            else if (State == state.Awards) Awards_Draw();
            else if (State == state.Highscores) Highscores_Draw();
            else Play_Draw();

            // SAVING shows for the whole save countdown. LOADING shows after Start until the save
            // file is read, unless a removed memory unit has set Error.No_Load.
            if (Uses_Data)
            {
                if (SaveGameRequested > 0)
                {
                    spriteBatch.Draw(image_sdg_bar, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_sdg_bar.Width / 2, image_sdg_bar.Height / 2), 1.0f, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, "SAVING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("SAVING").X / 2, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                }
                if (!Press_Start && !DataLoaded && !Error.No_Load)
                {
                    spriteBatch.Draw(image_sdg_bar, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_sdg_bar.Width / 2, image_sdg_bar.Height / 2), 1.0f, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                }
            }

            // The fade advances here in Draw rather than in Update, so its length is counted in
            // drawn frames.
            FadeScreen();
            if (Fade > 0)
            {
                // Overlay opacity is Fade divided by Fade_Speed. With Fade_Speed at 15, Fade 6
                // gives 40 percent black and Fade 15 full black.
                spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Black * MathHelper.Lerp(0, 1, (float)Fade / (float)Fade_Speed));
                // At Fade 14 and 15 the screen is almost or fully black. The switch to the
                // cover-flow screen loads its textures in SDG_Init, so LOADING is shown during
                // that pause.
                if(Fade >= Fade_Speed - 1)
                    if (TargetState == state.SDG) spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Waits Load_Wait Update calls while the upsell image shows. Then, in a single call, it
        /// loads every remaining texture and speech clip, sets up shared state and starts the fade
        /// to the splash screen.
        /// </summary>
        private void Load()
        {
            if (Load_Wait > 0) Load_Wait -= 1;
            else
            {
                video = Content.Load<Video>("TEMPLATE/video");
                image_volume0 = Content.Load<Texture2D>("TEMPLATE/volume0");
                image_volume1 = Content.Load<Texture2D>("TEMPLATE/volume1");
                image_video_title = Content.Load<Texture2D>("TEMPLATE/video_title");
                image_title = Content.Load<Texture2D>("TEMPLATE/title");

                image_box = Content.Load<Texture2D>("TEMPLATE/box");

                image_control_left_stick = Content.Load<Texture2D>("TEMPLATE/left_stick");
                image_control_a = Content.Load<Texture2D>("TEMPLATE/control_a");
                image_control_b = Content.Load<Texture2D>("TEMPLATE/control_b");
                image_control_back = Content.Load<Texture2D>("TEMPLATE/back");

                image_menu_pointer = Content.Load<Texture2D>("TEMPLATE/menu_pointer");

                image_sdg_bar = Content.Load<Texture2D>("SDG/sdg_bar");
                image_sdg_coin = Content.Load<Texture2D>("SDG/sdg_coin");
                image_sdg_logo = Content.Load<Texture2D>("SDG/sdg_logo");

                image_cloth_front1 = Content.Load<Texture2D>("actor/ActorClothedFront1");
                image_cloth_front2 = Content.Load<Texture2D>("actor/ActorClothedFront2");
                image_cloth_side = Content.Load<Texture2D>("actor/ActorClothedSide");
                image_naked_front1 = Content.Load<Texture2D>("actor/ActorNakedFront1");
                image_naked_front2 = Content.Load<Texture2D>("actor/ActorNakedFront2");
                image_naked_side = Content.Load<Texture2D>("actor/ActorNakedSide");
                image_turn1 = Content.Load<Texture2D>("actor/Actorturn1");
                image_turn2 = Content.Load<Texture2D>("actor/Actorturn2");

                image_front_blink = Content.Load<Texture2D>("face/FrontBlink");
                image_front_eyes_open = Content.Load<Texture2D>("face/FrontEyesOpen");
                image_front_eyes_open2 = Content.Load<Texture2D>("face/FrontEyesOpen2");
                image_front_mouth_open = Content.Load<Texture2D>("face/FrontMouthOpen");
                image_side_blink = Content.Load<Texture2D>("face/SideBlink");
                image_side_eye = Content.Load<Texture2D>("face/SideEye");
                image_side_eye2 = Content.Load<Texture2D>("face/SideEye2");
                image_side_brow = Content.Load<Texture2D>("face/SideEyeBrow");
                image_side_mouth_open = Content.Load<Texture2D>("face/SideMouthOpen");
                image_pupil = Content.Load<Texture2D>("face/pupil");

                // Content names are numbered from 1 while array slots start at 0, hence i + 1.
                for (int i = 0; i < image_front_brow.Length; i++) image_front_brow[i] = Content.Load<Texture2D>("face/FrontBrow" + (i + 1));

                for (int i = 0; i < image_heckler.Length; i++) image_heckler[i] = Content.Load<Texture2D>("heckler/Heckler" + (i + 1));
                image_audience = Content.Load<Texture2D>("misc/audience");
                image_chairs = Content.Load<Texture2D>("misc/chairs");
                image_curtain = Content.Load<Texture2D>("misc/curtain");
                image_jacket = Content.Load<Texture2D>("misc/jacket");
                image_stage = Content.Load<Texture2D>("misc/stage");
                image_theheckler = Content.Load<Texture2D>("misc/theheckler");

                image_big_a = Content.Load<Texture2D>("meter/big_a");
                image_meter_top = Content.Load<Texture2D>("meter/meter_top");
                image_meter_bottom = Content.Load<Texture2D>("meter/meter_bottom");
                image_meter_lose_green = Content.Load<Texture2D>("meter/lose_green");
                image_meter_lose_red = Content.Load<Texture2D>("meter/lose_red");
                image_stroke = Content.Load<Texture2D>("meter/stroke");

                say_broken = Content.Load<Song>("song/broken");
                say_lose = Content.Load<Song>("song/lose");

                // The clip names come from the array sizes, so changing an array length needs a
                // matching number of content files.
                for (int i = 0; i < say_reaction.Length; i++)
                    say_reaction[i] = Content.Load<Song>("song/reaction (" + (i + 1) + ")");
                for (int i = 0; i < say_mono.Length; i++)
                    say_mono[i] = Content.Load<Song>("song/m" + (i + 1));
                for (int i = 0; i < say_naked.Length; i++)
                    say_naked[i] = Content.Load<Song>("song/n" + (i + 1));

                // Init_Game must come after the loads above because it sets a property on Font2.
                Init_Game();
                FadeTo(state.Splash);
            }
        }
        /// <summary>
        /// One-time setup after content is loaded. It creates the score objects, sets the guide
        /// notification position and sets the MediaPlayer options that the play screen depends on.
        /// </summary>
        private void Init_Game()
        {
            if (Guide.IsTrialMode) I_Bought_The_Game = false;
            // Creates fresh score objects in both the live table and the save copy. The loop bound
            // comes from Highscore.Score, so savegamedata.Scores needs at least as many slots.
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Score[i] = new score();
                savegamedata.Scores[i] = new score();
            }
            Guide.NotificationPosition = NotificationPosition.BottomCenter;
            // Clips must not repeat, because Actor_Move moves the routine on only when MediaPlayer
            // reports Stopped.
            MediaPlayer.IsRepeating = false;
            // Visualization data drives the mouth animation in Actor_Move.
            MediaPlayer.IsVisualizationEnabled = true;
            // Characters that Font2 lacks, for example in a typed highscore name, are drawn as an
            // asterisk instead of making DrawString fail.
            Font2.DefaultCharacter = '*';
        }
        /// <summary>
        /// Runs when a fade lands on the title. If the title is back at Press Start, the chosen
        /// storage device is forgotten so the next Start selects one again. It also resets the
        /// menu, the heckler, the trial allowances and the upsell flags, and restarts the music
        /// from the beginning.
        /// </summary>
        private void Init_Title()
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
            Heckler = new heckler();
            // Trial players get five heckles; the heckle that brings this to 0 opens the upsell in
            // Heckler_Move.
            trialHeckles = 5;
            // Frames of naked routine a trial player sees before the upsell appears.
            nakedTimer = 110;
            showMarketplace = false;
            marketButtonPressed = false;
            startNakedTimer = false;
            // The music cue is stopped and a new one fetched from the sound bank, so the title
            // music always starts from the beginning.
            Music.Stop(AudioStopOptions.Immediate);
            Music = MySoundBank.GetCue("music");
            Music.Play();
        }
        /// <summary>
        /// Resets per-round state: a new actor, no game over, the stage fading in from black and a
        /// zero score. The menu's Play item calls it directly, and FadeScreen also calls it when a
        /// fade targets the play state.
        /// </summary>
        private void Init_Level()
        {
            Pause = false;
            Guide_Paused = false;
            Actor = new actor();
            Game_Over = false;
            Stage_Fade = 0;
            Score = 0;
            Score_Target = 0;
            
        }

        /// <summary>
        /// Number of Update calls that Load waits before its blocking content load, so the upsell
        /// image gets drawn first.
        /// </summary>
        int Load_Wait = 3;

        /// <summary>
        /// Counts Update calls. The jingle cue plays on the first, and the fade to the title starts
        /// on the 120th.
        /// </summary>
        private void Splash_Nav()
        {
            Splash_Counter++;
            if (Splash_Counter == 1) MySoundBank.PlayCue("dalsaza");
            if (Splash_Counter == 120) FadeTo(state.Title);
        }
        private void Splash_Draw()
        {
            spriteBatch.Draw(image_sdg_coin, new Vector2(640, 360), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_sdg_coin.Width / 2, image_sdg_coin.Height / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_sdg_logo, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_sdg_logo.Width / 2, image_sdg_logo.Height / 2), 1.0f, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Has two modes. Before Start it polls all four pads for Start or Back. After Start it
        /// only moves the menu once storage is ready. Pulse advances in both modes.
        /// </summary>
        private void Title_Nav()
        {
            if (Press_Start)
            {
                // Back_Pressed is cleared only when Back is up on all four pads, so the press that
                // left the menu cannot also exit the game.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Released &&
                    GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Released &&
                    GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Released &&
                    GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Released) Back_Pressed = false;

                if (!Back_Pressed)
                {
                    // Polls pads in order. The first pad with Start pressed becomes Primary_Pad
                    // and the loop stops, so the lower-numbered pad wins a simultaneous press.
                    for (int i = 0; i < 4; i++)
                    {
                        Control = GamePad.GetState((PlayerIndex)i);

                        if (Control.Buttons.Start == ButtonState.Pressed)
                        {
                            if (Uses_Data)
                            {
                                // Blank highscores go in now. On the following frames
                                // Check_Profile sees DataLoaded false and starts LoadData.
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
                        // On the Press Start screen, Back on any pad exits the game.
                        if (Control.Buttons.Back == ButtonState.Pressed && !Back_Pressed) Exit();
                    }
                }
            }
            else
            {
                // With storage in use, the menu stays inert until the file is loaded, the device
                // is still connected and no save is pending.
                if (!Uses_Data || (DataLoaded && Storage_Device != null && Storage_Device.IsConnected && SaveGameRequested == 0))
                    Menu_Move();
            }

            Pulse += 0.1f;
            if (Pulse >= 360) Pulse -= 360;
        }
        /// <summary>
        /// Draws the curtain backdrop, the heckler and the seats. Before Start it shows a pulsing
        /// PRESS START; afterwards it shows the logo and menu once data is ready.
        /// </summary>
        private void Title_Draw()
        {
            // The stage, heckler and audience are tinted black so they appear as silhouettes
            // against the lit curtain.
            spriteBatch.Draw(image_stage, new Vector2(640, 360), null, Color.Black, 0, new Vector2(image_stage.Width / 2, image_stage.Height / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_curtain, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_curtain.Width / 2, image_curtain.Height / 2), 1.0f, SpriteEffects.None, 0);
            Heckler_Draw();
            spriteBatch.Draw(image_audience, new Vector2(640, 720), null, Color.Black, 0, new Vector2(image_audience.Width / 2, image_audience.Height), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_chairs, new Vector2(640, 720), null, Color.White, 0, new Vector2(image_chairs.Width / 2, image_chairs.Height), 1.0f, SpriteEffects.None, 0);

            // Sin(Pulse)/20 swings the text scale between 0.70 and 0.80 around 0.75.
            if (Press_Start) spriteBatch.DrawString(Font, "PRESS START", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("PRESS START").X / 2, Font.MeasureString("0").Y / 2), 0.75f + (float)Math.Sin(Pulse) / 20, SpriteEffects.None, 0);
            else
            {
                if (DataLoaded && SaveGameRequested == 0)
                {
                    spriteBatch.Draw(image_theheckler, new Vector2(500, 150), null, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
                    Menu_Draw();
                }
            }

            // The Back button reads EXIT before Start and NEW PROFILE afterwards, matching what
            // Back does in Title_Nav and Menu_Move.
            spriteBatch.Draw(image_control_back, new Vector2(128, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1.0f, SpriteEffects.None, 0);
            if (Press_Start) spriteBatch.DrawString(Font, "EXIT", new Vector2(128 + image_control_back.Width + 5, 648 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(Font, "NEW PROFILE", new Vector2(128 + image_control_back.Width + 5, 648 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Reads only Primary_Pad. D-pad presses count on the released-to-pressed edge. The stick
        /// counts only when it leaves exactly zero, so holding it does not repeat the move.
        /// </summary>
        private void Menu_Move()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
 
            if (( Control.DPad.Up == ButtonState.Pressed && Old_Control.DPad.Up == ButtonState.Released ) ||
                (Control.ThumbSticks.Left.Y > 0 && Old_Control.ThumbSticks.Left.Y == 0))
            {
                Menu_Selection -= 1;
                
                // Wraps to the lowest visible item. In trial mode that is index 5, Unlock Full
                // Game; otherwise it is index 4, because the unlock item is hidden.
                if (Menu_Selection == -1)
                {
                    if (Guide.IsTrialMode) Menu_Selection = Menu_Items.Length - 1;
                    else Menu_Selection = Menu_Items.Length - 2;
                }
                MySoundBank.PlayCue("nav");
            }
            else if ((Control.DPad.Down == ButtonState.Pressed && Old_Control.DPad.Down == ButtonState.Released) ||
                (Control.ThumbSticks.Left.Y < 0 && Old_Control.ThumbSticks.Left.Y == 0))
            {
                Menu_Selection += 1;
                
                // Mirrors the upward wrap: moving past the last visible item returns to 0.
                if ((Guide.IsTrialMode && Menu_Selection == Menu_Items.Length) ||
                    (!Guide.IsTrialMode && Menu_Selection == Menu_Items.Length - 1)) Menu_Selection = 0;
                MySoundBank.PlayCue("nav");
            }
            else if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
            {
                // Play changes State with no fade, so Init_Level runs here. TargetState is set
                // too, so later fade code sees the same screen.
                if (Menu_Items[Menu_Selection] == "Play")
                {
                    Init_Level();
                    State = state.Play;
                    TargetState = state.Play;
                }
                if (Menu_Items[Menu_Selection] == "Highscores")
                {
                    FadeTo(state.Highscores);
                }
                else if (Menu_Items[Menu_Selection] == "Music")
                {
                    // Toggles the flag shown in the menu label and sets the Music category volume
                    // to match.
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
                else if (Menu_Items[Menu_Selection] == "See ALL our Games!")
                {
                    FadeTo(state.SDG);
                }
                else if (Menu_Items[Menu_Selection] == "Awards and Accolades")
                {
                    FadeTo(state.Awards);
                }
                else if (Menu_Items[Menu_Selection] == "Unlock Full Game")
                {
                    // The marketplace opens only for a profile signed in to LIVE with purchase
                    // privileges; otherwise a message box explains what is needed.
                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null &&
                        Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive &&
                        Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                    {
                        Menu_Selection = 0;
                        MySoundBank.PlayCue("click");
                        Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                    }
                    else Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string>() { "Ok" }, MessageBoxIcon.Alert);
                }

                MySoundBank.PlayCue("click");
            }
            // Back or B returns to Press Start and forgets the storage device. Back_Pressed then
            // stops Title_Nav from treating the still-held Back as an exit.
            if ( (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released) ||
                 (Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released) )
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
        /// Lays the items out 40 pixels apart from y 320, so item 2 sits at y 400, and draws the
        /// pointer just left of the selected item.
        /// </summary>
        private void Menu_Draw()
        {
            int x = 350, gap = 40, y = 320;
            int itemCount;
            // Must match the wrap limits in Menu_Move, so the pointer never rests on a hidden row.
            if (Guide.IsTrialMode) itemCount = Menu_Items.Length;
            else itemCount = Menu_Items.Length - 1;
            for (int i = 0; i < itemCount; i++)
            {
                if(Menu_Items[i] == "Music"){
                    if(Music_Is_On)
                        spriteBatch.DrawString(Font, Menu_Items[i] + " (on)", new Vector2(x, i * gap + y), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                    else
                        spriteBatch.DrawString(Font, Menu_Items[i] +" (off)", new Vector2(x, i * gap + y), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                }
                else
                    spriteBatch.DrawString(Font, Menu_Items[i], new Vector2(x, i * gap + y), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
                // Sin(Pulse) moves the pointer sideways by up to one pixel.
                if (i == Menu_Selection) spriteBatch.Draw(image_menu_pointer, new Vector2(x - image_menu_pointer.Width - 5 + (float)Math.Sin(Pulse), i * gap + y - image_menu_pointer.Height / 2), Color.White);
            }
        }

        /// <summary>
        /// Loads the cover-flow textures on every entry to that screen, while FadeScreen holds the
        /// screen fully black.
        /// </summary>
        private void SDG_Init()
        {
            image_sdg_back = Content.Load<Texture2D>("SDG/sdg_back");
            image_sdg_controls = Content.Load<Texture2D>("SDG/sdg_controls");
            image_sdg_arrow = Content.Load<Texture2D>("SDG/sdg_arrow");
            for (int i = 0; i < image_covers.Length; i++)
                image_covers[i] = Content.Load<Texture2D>("SDG/cover (" + i + ")");

            // Starts on the middle cover: 59 / 2 gives index 29.
            SDG.Image = image_covers.Length / 2;
            // Thumbnail strip spacing: 1152 / 59 in integer arithmetic is 19 pixels, and Scale is
            // 19 / 1280, about 0.0148.
            SDG.Width = 1152 / image_covers.Length;
            SDG.Scale = (float)SDG.Width / 1280;
        }
        /// <summary>
        /// A slide runs while Move_Duration counts down by the size of Move_Speed each frame and
        /// Move_Amount adds the signed speed. A finished slide has therefore moved exactly
        /// Duration_Max pixels, the spacing between covers in SDG_Draw. Image then steps one cover
        /// and the offset resets to 0.
        /// </summary>
        private void SDG_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            if (SDG.Move_Duration > 0)
            {
                SDG.Move_Duration -= Math.Abs(SDG.Move_Speed);
                SDG.Move_Amount += SDG.Move_Speed;
                // The slide ends only when Move_Duration lands exactly on 0, which needs
                // Duration_Max to be a multiple of both Speed_Dpad and Speed_LS.
                if (SDG.Move_Duration == 0)
                {
                    // A negative speed moves the row left and brings in the next cover, so Image
                    // goes up and wraps from the last cover to 0. A positive speed does the
                    // reverse.
                    if (SDG.Move_Speed < 0)
                    {
                        SDG.Image++;
                        if (SDG.Image > image_covers.Length - 1) SDG.Image = 0;
                    }
                    else
                    {
                        SDG.Image--;
                        if (SDG.Image < 0) SDG.Image = image_covers.Length - 1;
                    }
                    SDG.Move_Amount = 0;
                }
            }
            else SDG.Move_Amount = 0;

            // A new slide starts only when no slide or zoom is running. The d-pad wins over the
            // stick, and holding either starts slides back to back.
            if (Control.DPad.Left == ButtonState.Pressed)
            {
                if (SDG.Zoom_Timer == 0 && SDG.Move_Duration == 0)
                {
                    SDG.Move_Duration = SDG.Duration_Max;
                    SDG.Move_Speed = SDG.Speed_Dpad;
                    SDG.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.DPad.Right == ButtonState.Pressed)
            {
                if (SDG.Zoom_Timer == 0 && SDG.Move_Duration == 0)
                {
                    SDG.Move_Duration = SDG.Duration_Max;
                    SDG.Move_Speed = -SDG.Speed_Dpad;
                    SDG.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else
                if (Control.ThumbSticks.Left.X != 0)
                {
                    if (SDG.Zoom_Timer == 0 && SDG.Move_Duration == 0)
                    {
                        if (Control.ThumbSticks.Left.X < 0)
                        {
                            SDG.Move_Duration = SDG.Duration_Max;
                            SDG.Move_Speed = SDG.Speed_LS;
                            SDG.Move_Amount = 0;
                            MySoundBank.PlayCue("nav");
                        }
                        if (Control.ThumbSticks.Left.X > 0)
                        {
                            SDG.Move_Duration = SDG.Duration_Max;
                            SDG.Move_Speed = -SDG.Speed_LS;
                            SDG.Move_Amount = 0;
                            MySoundBank.PlayCue("nav");
                        }
                    }
                }
                else if (Control.Buttons.Back == ButtonState.Pressed)
                {
                    // Back and B first close a zoomed cover. Only when nothing is zoomed do they
                    // fade back to the title.
                    if (Old_Control.Buttons.Back == ButtonState.Released)
                    {
                        if (SDG.Move_Duration == 0 && SDG.Is_Zoomed) SDG.Is_Zoomed = false;
                        else if (SDG.Zoom_Timer == 0) FadeTo(state.Title);
                        MySoundBank.PlayCue("click");
                    }
                }
                else if (Control.Buttons.A == ButtonState.Pressed)
                {
                    // A toggles zoom on the centred cover, but not in the middle of a slide.
                    if (SDG.Move_Duration == 0 && Old_Control.Buttons.A == ButtonState.Released)
                    {
                        if (!SDG.Is_Zoomed)
                        {
                            SDG.Is_Zoomed = true;
                            SDG.Zoom_Timer = 0;
                        }
                        else SDG.Is_Zoomed = false;
                        MySoundBank.PlayCue("click");
                    }
                }
                else if (Control.Buttons.B == ButtonState.Pressed)
                {
                    if (Old_Control.Buttons.B == ButtonState.Released)
                    {
                        if (SDG.Move_Duration == 0 && SDG.Is_Zoomed) SDG.Is_Zoomed = false;
                        else if (SDG.Zoom_Timer == 0) FadeTo(state.Title);
                        MySoundBank.PlayCue("click");
                    }
                }
            // Zoom_Timer ramps up to Zoom_Timer_Max while zoomed and back down otherwise. New
            // slides wait until it returns to 0.
            if (SDG.Is_Zoomed)
            {
                if (SDG.Zoom_Timer < SDG.Zoom_Timer_Max) SDG.Zoom_Timer++;
            }
            else if (SDG.Zoom_Timer > 0) SDG.Zoom_Timer--;
        }
        /// <summary>
        /// Cover i is centred at x = 640 + (i - Image) * Duration_Max + Move_Amount, so the current
        /// cover sits at x 640. Scale shrinks by 0.0001 per pixel from the centre, so a cover 1000
        /// pixels out is drawn at 0.15. During a slide, the outgoing and incoming covers blend
        /// between 0.3 and their row scale by Move_Duration / Duration_Max.
        /// </summary>
        private void SDG_Draw()
        {
            int y = 300, y_center = 154;

            spriteBatch.Draw(image_sdg_back, Vector2.Zero, Color.White);
            spriteBatch.Draw(image_sdg_coin, new Vector2(640, 360 + 107), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_sdg_coin.Width / 2, image_sdg_coin.Height / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_sdg_logo, new Vector2(640, 360 + 107), null, Color.White, 0, new Vector2(image_sdg_logo.Width / 2, image_sdg_logo.Height / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_sdg_bar, new Vector2(640 - image_sdg_bar.Width / 2, 72), Color.White);
            spriteBatch.DrawString(Font, Titles[SDG.Image], new Vector2(640, 72 + image_sdg_bar.Height / 2), Color.White, 0, new Vector2(Font.MeasureString(Titles[SDG.Image]).X / 2, Font.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);

            // Main
            for (int i = 0; i < image_covers.Length; i++)
            {
                if (SDG.Move_Duration > 0)
                {
                    if (i == SDG.Image)
                        spriteBatch.Draw(image_covers[i], new Vector2(640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount, y), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.25f - 0.0001f * (Math.Abs((640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount) - 640)), 0.3f, (float)SDG.Move_Duration / (float)SDG.Duration_Max), SpriteEffects.None, 0);
                    else
                        if (SDG.Move_Amount < 0 && i == SDG.Image + 1)
                            spriteBatch.Draw(image_covers[i], new Vector2(640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount, y), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * (Math.Abs((640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount) - 640)), (float)SDG.Move_Duration / (float)SDG.Duration_Max), SpriteEffects.None, 0);
                        else
                            if (SDG.Move_Amount > 0 && i == SDG.Image - 1)
                                spriteBatch.Draw(image_covers[i], new Vector2(640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount, y), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * (Math.Abs((640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount) - 640)), (float)SDG.Move_Duration / (float)SDG.Duration_Max), SpriteEffects.None, 0);
                            else spriteBatch.Draw(image_covers[i], new Vector2(640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount, y), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), 0.25f - 0.0001f * (Math.Abs((640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount) - 640)), SpriteEffects.None, 0);
                }
                else
                    spriteBatch.Draw(image_covers[i], new Vector2(640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount, y), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), 0.25f - 0.0001f * (Math.Abs((640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount) - 640)), SpriteEffects.None, 0);
            }
            // Drawn after the row loop so the selected cover overlaps its neighbours at the larger
            // 0.3 scale.
            if (SDG.Move_Duration == 0) spriteBatch.Draw(image_covers[SDG.Image], new Vector2(640, y), null, Color.White, 0, new Vector2(image_covers[SDG.Image].Width / 2, image_covers[SDG.Image].Height / 2), 0.3f, SpriteEffects.None, 0);
            else
            {
                // Picks the neighbour that is sliding in, wrapping the index at both ends, and
                // draws it on top as well.
                int i;
                if (SDG.Move_Speed < 0) i = SDG.Image + 1;
                else i = SDG.Image - 1;
                if (i < 0) i = image_covers.Length - 1;
                if (i > image_covers.Length - 1) i = 0;
                spriteBatch.Draw(image_covers[i], new Vector2(640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount, y), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * (Math.Abs((640 + i * SDG.Duration_Max - SDG.Image * SDG.Duration_Max + SDG.Move_Amount) - 640)), (float)SDG.Move_Duration / (float)SDG.Duration_Max), SpriteEffects.None, 0);
            }

            // Bottom
            for (int i = 0; i < image_covers.Length; i++)
            {
                // Thumbnail strip starting at x 64, one SDG.Width step per cover. The arrow below
                // marks the current cover's thumbnail.
                spriteBatch.Draw(image_covers[i], new Vector2(64 + i * SDG.Width, y_center), null, Color.White, 0, new Vector2(0, image_covers[i].Height / 2), SDG.Scale, SpriteEffects.None, 0);
            }
            spriteBatch.Draw(image_sdg_arrow, new Vector2(64 + (image_covers[0].Width / 2 * SDG.Scale) + SDG.Image * SDG.Width, y_center + image_covers[0].Height / 2 * SDG.Scale), null, Color.LightGreen, 0, new Vector2(image_sdg_arrow.Width / 2, 0), 1.0f, SpriteEffects.None, 0);
            
            // Controls
            spriteBatch.Draw(image_sdg_controls, new Vector2(640, 648 - image_sdg_controls.Height), null, Color.White, 0, new Vector2(image_sdg_controls.Width / 2, 0), 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_control_back, new Vector2(1152 - image_control_back.Width, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "BACK", new Vector2(1152 - image_control_back.Width - 5 - Font.MeasureString("BACK").X * 0.75f, 648 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            
            // Image Zoom
            if(SDG.Zoom_Timer > 0)
                spriteBatch.Draw(image_covers[SDG.Image], Vector2.Lerp(new Vector2(640, y), new Vector2(640, 360), SDG.Zoom_Timer / SDG.Zoom_Timer_Max), null, Color.White, 0, new Vector2(image_covers[SDG.Image].Width / 2, image_covers[SDG.Image].Height / 2), MathHelper.Lerp(0.3f, 1f, SDG.Zoom_Timer / SDG.Zoom_Timer_Max), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Scrolls only when the list is taller than the 576-pixel view. Each frame moves Award_Y
        /// by ten times the stick's Y value, clamped so the last line can reach the bottom of the
        /// view. With N lines the lowest offset is 576 - 28N; for 100 lines that is -2224.
        /// </summary>
        private void Awards_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            if (Comments.Length * 28 > 576)
            {
                Award_Y += Control.ThumbSticks.Left.Y * 10;
                Award_Y = MathHelper.Clamp(Award_Y, -28 * Comments.Length + 576, 0);
            }

            // Back or B fades back to the title from any scroll position.
            if ((Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released) ||
                (Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released))
            {
                FadeTo(state.Title);
                MySoundBank.PlayCue("click");
            }
        }
        /// <summary>
        /// Line i is drawn at y = 72 + 28i + Award_Y and skipped when that falls outside 0 to 1280.
        /// </summary>
        private void Awards_Draw()
        {
            for (int i = 0; i < Comments.Length; i++)
            {
                if (72 + i * 28 + Award_Y > 0 && 72 + i * 28 + Award_Y < 1280)
                    spriteBatch.DrawString(Font, Comments[i], new Vector2(128 + image_control_left_stick.Width / 2 + 15, 72 + i * 28 + Award_Y), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
            }

            // The up arrow shows once the list has scrolled. The down arrow shows while lines
            // remain below the view. The stick icon shifts against the stick's Y value as a hint.
            if (Award_Y < 0) spriteBatch.Draw(image_menu_pointer, new Vector2(128, 72), null, Color.White, MathHelper.ToRadians(-90), new Vector2(image_menu_pointer.Width / 2, image_menu_pointer.Height / 2), 1.0f, SpriteEffects.None, 0);
            if (Comments.Length * 28 + Award_Y > 576) spriteBatch.Draw(image_menu_pointer, new Vector2(128, 648), null, Color.White, MathHelper.ToRadians(90), new Vector2(image_menu_pointer.Width / 2, image_menu_pointer.Height / 2), 1.0f, SpriteEffects.None, 0);
            if (Comments.Length * 28 > 576) spriteBatch.Draw(image_control_left_stick, new Vector2(128, 360 + Control.ThumbSticks.Left.Y * -10), null, Color.White, 0, new Vector2(image_control_left_stick.Width / 2, image_control_left_stick.Height / 2), 1.0f, SpriteEffects.None, 0);
        }

        // The Heckler
        private void Play_Nav()
        {
            // Play input comes only from Primary_Pad. A disconnected pad raises a message, which
            // halts all screen updates until it is closed.
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            if (!Control.IsConnected)
            {
                Error_Call((PlayerIndex)Primary_Pad, "GAMEPAD " + (Primary_Pad + 1) + " DISCONNECTED", "Your Xbox 360 Gamepad has become disconnected!", new List<string>() { "Ok" }, MessageBoxIcon.Alert);
            }

            // The upsell takes all input. An A press sets marketButtonPressed, and the next frame
            // either opens the marketplace or explains why it cannot. Both paths clear the flag so
            // A can be pressed again.
            if (showMarketplace)
            {
                if (marketButtonPressed == false)
                {
                    if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                    {
                        marketButtonPressed = true;
                    }
                }
                else
                {
                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null &&
                        Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive &&
                        Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                    {
                        Menu_Selection = 0;
                        MySoundBank.PlayCue("click");
                        Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                        marketButtonPressed = false;
                    }
                    else
                    {
                        Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string>() { "Ok" }, MessageBoxIcon.Alert);
                        marketButtonPressed = false;
                    }
                }
            }
            else if (!Pause)
            {
                // Start pauses all audio and starts the pause-screen video.
                if (Control.Buttons.Start == ButtonState.Pressed && Old_Control.Buttons.Start == ButtonState.Released)
                {
                    Pause_Game();
                    MySoundBank.PlayCue("click");
                    player.Play(video);
                }
            }
            else
            {
                // Start or B resumes play. Copying Control into Old_Control makes every later edge
                // check this frame, such as the heckle's A press in Heckler_Move and the Back
                // check below, see no change, so the resume press triggers nothing else.
                if ((Control.Buttons.Start == ButtonState.Pressed && Old_Control.Buttons.Start == ButtonState.Released) ||
                    (Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released))
                {
                    Old_Control = Control;
                    UnPause_Game();
                    MySoundBank.PlayCue("click");
                }
                else if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                {
                    // A switches the video between silent and full volume; Play_Draw shows the
                    // matching speaker icon.
                    if (player.Volume == 1f) player.Volume = 0f;
                    else player.Volume = 1f;
                    MySoundBank.PlayCue("click");
                }
                // Pause_Counter cycles from 0 to 30, and Play_Draw shows PAUSE while it is under
                // 15, so the word blinks.
                Pause_Counter++;
                if (Pause_Counter > 30) Pause_Counter = 0;
            }
            if (!Pause)
            {
                // Stage fade
                if (!Game_Over)
                {
                    // Nothing plays during the fade-in. On the frame Stage_Fade reaches the
                    // maximum, the first routine clip starts and Play_Wait holds off Actor_Move's
                    // finished-clip check for 60 frames.
                    if (Stage_Fade < Stage_Fade_Max)
                    {
                        Stage_Fade += 1;
                        if (Stage_Fade == Stage_Fade_Max)
                        {
                            MediaPlayer.Play(say_mono[Actor.Speech_Position]);
                            Actor.Play_Wait = 60;
                        }
                    }
                }
                else
                {
                    // After game over, A cuts the current clip short. Once the clip has stopped
                    // and Play_Wait has run out, the stage fades back down one step per frame.
                    if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                        MediaPlayer.Stop();

                    if (MediaPlayer.State == MediaState.Stopped && Actor.Play_Wait == 0 && Stage_Fade > 0)
                        Stage_Fade -= 1;
                }

                // Heckler
                if (Stage_Fade == Stage_Fade_Max) Heckler_Move();

                // Actor
                Actor_Move();
                
                // After game Over and entering name
                if (Game_Over && MediaPlayer.State == MediaState.Stopped && Actor.Play_Wait == 0 && Stage_Fade == 0)
                {
                    // Reached only after the closing clip has ended and the stage is black again.
                    // It runs on every such frame, handling name entry until it starts a fade,
                    // which stops this Nav method from running.
                    Highscores_Name_Entry();
                }

                // Meter Stuff
                if (Score < Score_Target)
                {
                    // Score_Inc grows each frame, so the climb speeds up. A target 100 above the
                    // score takes 14 frames: the first 13 steps add 1+2+...+13 = 91, and the 14th
                    // overshoots and is clamped.
                    Score += Score_Inc;
                    Score_Inc += 1;
                    if (Score > Score_Target)
                        Score = Score_Target;
                }

                // Music drum banger
                MediaPlayer.GetVisualizationData(Vis);

                if (startNakedTimer)
                {
                    nakedTimer--;
                    if (nakedTimer <= 0)
                    {
                        // The trial ends here: play pauses and the upsell appears.
                        startNakedTimer = false;
                        Pause_Game();
                        showMarketplace = true;
                    }
                }
            }
            // Back opens the quit message box at any point in play; Error_Show handles the answer.
            if (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released)
            {
                // QUIT GAME?
                Error_Call((PlayerIndex)Primary_Pad, "WARNING", "QUIT GAME?", new List<string>() { "Keep Playing", "Return To Title Screen" }, MessageBoxIcon.Warning);
                MySoundBank.PlayCue("click");
            }
        }
        /// <summary>
        /// While playing or showing the upsell, draws the stage scene, with the upsell banner on
        /// top at the end. During a pause the player chose, it shows the current video frame with
        /// the pause controls instead.
        /// </summary>
        private void Play_Draw()
        {
            if (!Pause || showMarketplace)
            {
                spriteBatch.Draw(image_stage, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_stage.Width / 2, image_stage.Height / 2), 1.0f, SpriteEffects.None, 0);
                // The dropped jacket lies at the x where the actor finished taking it off.
                if (Actor.Is_Naked && !Actor.Is_Taking_Off_Jacket)
                    spriteBatch.Draw(image_jacket, new Vector2(Actor.Jacket_X, 600), null, Color.White, 0, new Vector2(image_jacket.Width / 2, image_jacket.Height), 1.0f, SpriteEffects.None, 0);
                Actor_Draw();
                // Black overlays between the layers fade the stage and audience in while the
                // curtain and chairs stay lit. Their opacity is 1 - Stage_Fade / Stage_Fade_Max,
                // which is 0.5 at frame 60.
                if (!Game_Over && Stage_Fade < Stage_Fade_Max)
                    spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Black * MathHelper.Lerp(1, 0, Stage_Fade / Stage_Fade_Max));
                spriteBatch.Draw(image_curtain, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_curtain.Width / 2, image_curtain.Height / 2), 1.0f, SpriteEffects.None, 0);
                Heckler_Draw();
                spriteBatch.Draw(image_audience, new Vector2(640, 720), null, Color.White, 0, new Vector2(image_audience.Width / 2, image_audience.Height), 1.0f, SpriteEffects.None, 0);
                if (!Game_Over && Stage_Fade < Stage_Fade_Max)
                    spriteBatch.Draw(image_audience, new Vector2(640, 720), null, Color.Black * MathHelper.Lerp(1, 0, Stage_Fade / Stage_Fade_Max), 0, new Vector2(image_audience.Width / 2, image_audience.Height), 1.0f, SpriteEffects.None, 0);
                spriteBatch.Draw(image_chairs, new Vector2(640, 720), null, Color.White, 0, new Vector2(image_chairs.Width / 2, image_chairs.Height), 1.0f, SpriteEffects.None, 0);
                
                Meter_Draw();

                // While the score is still rolling up it jitters up and down; its opacity also
                // follows Stage_Fade.
                if (Score < Score_Target && !Pause) spriteBatch.DrawString(Font2, Score.ToString(), new Vector2(640, 72 + MyMath.GetRandomInteger(-3, 3)), Color.White * MathHelper.Lerp(0, 1, Stage_Fade / Stage_Fade_Max), 0, new Vector2(Font2.MeasureString(Score.ToString()).X / 2, Font2.MeasureString(Score.ToString()).Y / 2), 1.0f, SpriteEffects.None, 0);
                else spriteBatch.DrawString(Font2, Score.ToString(), new Vector2(640, 72), Color.White * MathHelper.Lerp(0, 1, Stage_Fade / Stage_Fade_Max), 0, new Vector2(Font2.MeasureString(Score.ToString()).X / 2, Font2.MeasureString(Score.ToString()).Y / 2), 1.0f, SpriteEffects.None, 0);

                // After the closing clip, a full-screen black overlay darkens as Stage_Fade falls
                // toward 0.
                if (Game_Over && MediaPlayer.State == MediaState.Stopped && Actor.Play_Wait == 0)
                {
                    spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Black * MathHelper.Lerp(1, 0, Stage_Fade / Stage_Fade_Max));
                }
            }
            else if (!showMarketplace && !Guide_Paused)
            {
                // The last video frame is kept after the player stops. If no frame has been
                // fetched yet, the pause overlay is skipped this frame.
                if (player.State != MediaState.Stopped)
                    videoTexture = player.GetTexture();
                if (videoTexture != null)
                {
                    spriteBatch.Draw(videoTexture, new Vector2(640, 360), null, Color.White, 0, new Vector2(videoTexture.Width / 2, videoTexture.Height / 2), 1.0f, SpriteEffects.None, 0);
                }
                else return;

                spriteBatch.Draw(image_sdg_bar, new Vector2(640 - image_sdg_bar.Width / 2, 360 + videoTexture.Height / 2 - image_sdg_bar.Height / 2), Color.White);
                if (Pause_Counter < 15) spriteBatch.DrawString(Font, "PAUSE", new Vector2(640 - Font.MeasureString("PAUSE").X / 2, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.Yellow, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                spriteBatch.Draw(image_control_b, new Vector2(1152 - image_control_b.Width, 360 + videoTexture.Height / 2 - image_control_b.Height / 2), Color.White);
                spriteBatch.DrawString(Font, "RETURN TO GAME", new Vector2(1152 - image_control_b.Width - 5 - Font.MeasureString("RETURN TO GAME").X, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                spriteBatch.Draw(image_control_back, new Vector2(128, 360 + videoTexture.Height / 2 - image_control_back.Height / 2), Color.White);
                spriteBatch.DrawString(Font, "QUIT GAME", new Vector2(128 + image_control_back.Width + 5, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                spriteBatch.Draw(image_video_title, new Vector2(640, 72), null, Color.White, 0, new Vector2(image_video_title.Width / 2, 0), 1.0f, SpriteEffects.None, 0);
                spriteBatch.Draw(image_control_a, new Vector2(128 + image_control_a.Width / 2, 72 + image_control_a.Height / 2), null, Color.White, 0, new Vector2(image_control_a.Width / 2, image_control_a.Height / 2), 1.0f, SpriteEffects.None, 0);

                if (player.Volume == 0f) spriteBatch.Draw(image_volume0, new Vector2(128 + image_control_a.Width + 5, 72 + image_control_a.Height / 2), null, Color.White, 0, new Vector2(0, image_volume0.Height / 2), 1.0f, SpriteEffects.None, 0);
                else spriteBatch.Draw(image_volume1, new Vector2(128 + image_control_a.Width + 5, 72 + image_control_a.Height / 2), null, Color.White, 0, new Vector2(0, image_volume1.Height / 2), 1.0f, SpriteEffects.None, 0);
            }

            if (showMarketplace == true)
            {
                spriteBatch.Draw(image_sdg_bar, new Vector2(640 - image_sdg_bar.Width / 2, 360 - image_sdg_bar.Height / 2), Color.White);
                // The upsell banner is drawn over the frozen stage scene, centred on screen.
                spriteBatch.DrawString(Font, "CAN YOU HECKLE HIM OFF STAGE?    PRESS [A] TO BUY GAME", new Vector2(640 - Font.MeasureString("CAN YOU HECKLE HIM OFF STAGE?    PRESS [A] TO BUY GAME").X / 2, 360 - Font.MeasureString("0").Y / 2 + 2), Color.Yellow, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
            }
        }


        /// <summary>
        /// A heckle needs a fresh A press, with no trial timer running, no actor response, no
        /// heckle already playing and no game over. Play_Nav calls this only once the stage is
        /// fully lit.
        /// </summary>
        private void Heckler_Move()
        {
            if (!startNakedTimer && !Actor.Is_Responding && !Heckle.IsPlaying &&
                Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released && !Game_Over)
            {
                // In trial mode each heckle spends one of the allowance set in Init_Title, and the
                // upsell opens when it reaches 0. This heckle still plays.
                if (Guide.IsTrialMode)
                {
                    trialHeckles--;
                    if (trialHeckles <= 0)
                    {
                        Pause_Game();
                        showMarketplace = true;
                    }
                }

                // Picks a heckling pose between 1 and the last index that differs from the
                // previous pose, never the idle pose 0.
                int i;
                do
                {
                    i = Heckler.Frame;
                    Heckler.Frame = MyMath.GetRandomInteger(1, image_heckler.Length - 1);
                } while (Heckler.Frame == i);

                Heckler.Expect_Response = true;
                // The cue is stopped and fetched again from the sound bank, so each heckle plays
                // from its start.
                Heckle.Stop(AudioStopOptions.Immediate);
                Heckle = MySoundBank.GetCue("heckler1");
                Heckle.Play();
                // The points depend on how far the current clip has played and on the actor's
                // tolerance, clamped to 1 to 5. At 4000 ms into a clip with tolerance 2.5, that is
                // 4000 / 100 * 2.5 = 100 points.
                Score_Target = Score + (int)(MediaPlayer.PlayPosition.TotalMilliseconds / 100 * MathHelper.Clamp(Actor.Tolerance, 1f, 5f));
                Score_Inc = 1;
            }
        }
        /// <summary>
        /// On the title screen the heckler is a black silhouette. In play, the idle pose sits at y
        /// 720 and a heckling pose is raised to 645 while the cue plays. During the stage fade-in,
        /// a black copy is laid over him with the same opacity as the stage overlay.
        /// </summary>
        private void Heckler_Draw()
        {
            if (State == state.Title)
                spriteBatch.Draw(image_heckler[0], new Vector2(631, 720), null, Color.Black, 0, new Vector2(image_heckler[0].Width / 2, image_heckler[0].Height), Heckler.Scale, SpriteEffects.None, 0);
            else
            {
                if (!Heckle.IsPlaying)
                    spriteBatch.Draw(image_heckler[0], new Vector2(631, 720), null, Color.White, 0, new Vector2(image_heckler[0].Width / 2, image_heckler[0].Height), Heckler.Scale, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(image_heckler[Heckler.Frame], new Vector2(631, 645), null, Color.White, 0, new Vector2(image_heckler[Heckler.Frame].Width / 2, image_heckler[Heckler.Frame].Height), Heckler.Scale, SpriteEffects.None, 0);
                if (State == state.Play && !Game_Over && Stage_Fade < Stage_Fade_Max)
                {
                    if (!Heckle.IsPlaying)
                        spriteBatch.Draw(image_heckler[0], new Vector2(631, 720), null, Color.Black * MathHelper.Lerp(1, 0, Stage_Fade / Stage_Fade_Max), 0, new Vector2(image_heckler[0].Width / 2, image_heckler[0].Height), Heckler.Scale, SpriteEffects.None, 0);
                    else
                        spriteBatch.Draw(image_heckler[Heckler.Frame], new Vector2(631, 645), null, Color.Black * MathHelper.Lerp(1, 0, Stage_Fade / Stage_Fade_Max), 0, new Vector2(image_heckler[Heckler.Frame].Width / 2, image_heckler[Heckler.Frame].Height), Heckler.Scale, SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Moves the actor on by one frame: jacket removal, blinking, eye movement, mouth size from
        /// the audio, turning and walking, stepping through the spoken routine, reacting to
        /// heckles, and easing tolerance toward its target.
        /// </summary>
        private void Actor_Move()
        {
            int t;
            float angleEye, force;

            // Two turn frames of 30 updates each. After the second, the jacket is left at the
            // actor's x and drawing switches to the naked sprites.
            if (Actor.Is_Taking_Off_Jacket)
            {
                Actor.Is_Facing_Side = false;
                Actor.Frame_Counter -= 1;
                if (Actor.Frame_Counter <= 0)
                {
                    Actor.Frame_Counter = 30;
                    if (Actor.Frame == 0)
                        Actor.Frame = 1;
                    else
                    {
                        Actor.Is_Taking_Off_Jacket = false;
                        Actor.Jacket_X = Actor.Position.X;
                    }
                }
            }

            // Eyes stay closed for 5 frames, then open for a random 240 to 300 frames.
            Actor.Blink_Timer -= 1;
            if (Actor.Blink_Timer <= 0)
            {
                if (Actor.Is_Blinking) Actor.Blink_Timer = MyMath.GetRandomInteger(240, 300); // 4/5 seconds
                else Actor.Blink_Timer = 5; // 1/12 second
                Actor.Is_Blinking = !Actor.Is_Blinking;
            }

            // While he is not responding, the pupil targets move every 60 to 300 frames to a
            // random offset around their rest positions.
            if (!Actor.Is_Responding)
            {
                Actor.Eye_Wait -= 1;
                if (Actor.Eye_Wait <= 0)
                {
                    // angleEye is the random integer passed through ToDegrees, and ToRadians turns
                    // it back, so GetVector receives that integer read as radians.
                    angleEye = MathHelper.ToDegrees(MyMath.GetRandomInteger(0, 359));
                    force = MyMath.Lerp(0, 5);

                    Actor.Target_Left = Actor.Original_Left + MyMath.GetVector(MathHelper.ToRadians(angleEye)) * force;
                    Actor.Target_Right = Actor.Original_Right + MyMath.GetVector(MathHelper.ToRadians(angleEye)) * force;

                    Actor.Eye_Wait = MyMath.GetRandomInteger(60, 300); // 1 to 5 seconds
                }
            }

            // Pupils move a third of the remaining distance each frame: a 9-pixel gap becomes 6,
            // then 4, then about 2.7.
            Actor.Pupil_Left += (Actor.Target_Left - Actor.Pupil_Left) / 3;
            Actor.Pupil_Right += (Actor.Target_Right - Actor.Pupil_Right) / 3;

            // Loudness is the sum of the visualizer's frequency bands clamped to 0 to 100, then
            // mapped to five steps. 30 gives Lerp 1.2, index 1, scale 0.1. 60 gives index 2, scale
            // 0.25. Only 100 reaches index 4 and full height.
            float[] mouthScales = { 0.1f, 0.1f, 0.25f, 0.50f, 1.0f };
            float Loudness = Vis.Frequencies.Sum();
            Loudness = MathHelper.Clamp(Loudness, 0f, 100f);
            Actor.Mouth_Scale = mouthScales[(int)MathHelper.Lerp(0, 4, (Loudness / 100))];

            // Turning happens only while the stage is lit and the round is live. Each turn toggles
            // between facing the audience and walking sideways. A walk lasts 120 to 300 frames and
            // heads toward the stage centre, picking a random side when exactly centred; facing
            // front lasts 300 to 600 frames.
            if (Stage_Fade == Stage_Fade_Max && !Actor.Is_Responding && !Game_Over)
            {
                Actor.Turn_Wait -= 1;
                if (Actor.Turn_Wait <= 0)
                {
                    Actor.Is_Facing_Side = !Actor.Is_Facing_Side;
                    if (Actor.Is_Facing_Side)
                    {
                        Actor.Is_Raising_Fist = false;
                        Actor.Turn_Wait = MyMath.GetRandomInteger(120, 300); // 2 to 5 seconds
                        if (Actor.Position.X > 640)
                            Actor.Is_Facing_Right = false;
                        else if (Actor.Position.X < 640)
                            Actor.Is_Facing_Right = true;
                        else
                        {
                            if (MyMath.GetRandomInteger(0, 1) == 0)
                                Actor.Is_Facing_Right = true;
                            else
                                Actor.Is_Facing_Right = false;
                        }
                    }
                    else
                    {
                        Actor.Turn_Wait = MyMath.GetRandomInteger(300, 600); // 5 to 10 seconds

                    }
                }
            }

            // Walking moves one pixel per frame, with a bob of up to 5 pixels taken from the
            // positive half of a sine of x. Passing x 884 to the right or 356 to the left zeroes
            // Turn_Wait, so he turns to face front on the next frame.
            if (Actor.Is_Facing_Side)
            {
                Actor.Walk_Y = (float)Math.Sin(Actor.Position.X / 5) * 5;
                if (Actor.Walk_Y < 0) Actor.Walk_Y = 0;
                if (Actor.Is_Facing_Right)
                {
                    Actor.Position.X++;
                    if (Actor.Position.X > 640 + 244)
                        Actor.Turn_Wait = 0;
                }
                else
                {
                    Actor.Position.X--;
                    if (Actor.Position.X < 640 - 284)
                        Actor.Turn_Wait = 0;
                }

            }

            // When the stage is lit, the clip has ended and the 60-frame hold is over, the routine
            // moves on. This also ends a heckle response, so the clip after the interrupted one
            // plays next. Passing the last clothed clip starts the naked routine from clip 0 with
            // the jacket animation. Passing the last naked clip ends the game with the losing
            // clip.
            if (Stage_Fade == Stage_Fade_Max && MediaPlayer.State == MediaState.Stopped && Actor.Play_Wait <= 0 && !Game_Over)
            {
                Actor.Is_Responding = false;
                Actor.Speech_Position += 1;
                if (Actor.Is_Naked && Actor.Speech_Position == say_naked.Length) Game_Over = true;
                else if (Actor.Speech_Position == say_mono.Length)
                {
                    Actor.Is_Naked = true;
                    Actor.Is_Taking_Off_Jacket = true;
                    Actor.Speech_Position = 0;
                    Actor.Frame_Counter = 30;
                    // In trial mode, the naked routine is cut short by the 110-frame timer in
                    // Play_Nav.
                    if (Guide.IsTrialMode) startNakedTimer = true;
                }

                if (Game_Over) MediaPlayer.Play(say_lose);
                else if (Actor.Is_Naked) MediaPlayer.Play(say_naked[Actor.Speech_Position]);
                else
                {
                    MediaPlayer.Play(say_mono[Actor.Speech_Position]);
                    // randomize before showing
                    t = Actor.Brow_Frame;
                    // Each new clothed clip gets a brow different from the last one.
                    do
                    {
                        Actor.Brow_Frame = MyMath.GetRandomInteger(0, 2);
                    } while (Actor.Brow_Frame == t);

                    // The fist is never raised for the first clip or for two clips in a row;
                    // otherwise a coin flip decides it.
                    if (Actor.Speech_Position == 0) Actor.Is_Raising_Fist = false;
                    else if (Actor.Is_Raising_Fist) Actor.Is_Raising_Fist = false;
                    else
                        if (MyMath.GetRandomInteger(0, 1) == 0) Actor.Is_Raising_Fist = true;
                        else Actor.Is_Raising_Fist = false;

                    if (MyMath.GetRandomInteger(0, 1) == 0) Actor.Show_Sad_Eyes = true;
                    else Actor.Show_Sad_Eyes = false;
                }
                // Holds off this check for 60 frames so the clip just started is reported as
                // playing before Stopped is tested again.
                Actor.Play_Wait = 60;
            }

            // When a heckle cue finishes, the tolerance target rises by one. He responds when
            // MyMath.GetRandomInteger(1, 5) returns 1, or when the target reaches Tolerance_Max.
            // Responding turns him to the front with his pupils aimed at the heckler's point,
            // (631, 475).
            if (!Heckle.IsPlaying && Heckler.Expect_Response)
            {
                Heckler.Expect_Response = false;
                Actor.Tolerance_Target += 1;
                if (MyMath.GetRandomInteger(1, 5) == 1 || Actor.Tolerance_Target >= Actor.Tolerance_Max)
                {
                    Actor.Is_Responding = true;
                    Actor.Is_Facing_Side = false;
                    Actor.Target_Left = Actor.Original_Left + MyMath.PointTo(Actor.Position + Actor.Position_Eyes_Front, new Vector2(631, 475)) * 5;
                    Actor.Target_Right = Actor.Original_Right + MyMath.PointTo(Actor.Position + Actor.Position_Eyes_Front, new Vector2(631, 475)) * 5;

                    // Reaching the maximum breaks him: tolerance snaps to the maximum, the broken
                    // clip plays and the game ends.
                    if (Actor.Tolerance_Target >= Actor.Tolerance_Max)
                    {
                        Actor.Tolerance = Actor.Tolerance_Max;
                        Actor.Tolerance_Target = Actor.Tolerance;
                        MediaPlayer.Play(say_broken);
                        Game_Over = true;
                    }
                    else
                    {
                        // randomize before showing
                        t = Actor.Reaction;
                        // Picks a reaction clip different from the previous one.
                        do
                        {
                            Actor.Reaction = MyMath.GetRandomInteger(0, say_reaction.Length - 1);
                        } while (Actor.Reaction == t);

                        MediaPlayer.Play(say_reaction[Actor.Reaction]);
                    }
                    // The reaction clip replaces the routine clip. The routine continues with the
                    // next clip once the reaction stops.
                    Actor.Play_Wait = 60;
                }
            }

            if (Actor.Play_Wait > 0) Actor.Play_Wait -= 1;

            // Tolerance climbs toward its target by 0.1 per frame, so one heckle's point takes 10
            // frames. Otherwise it falls by 1/1200 per frame, one point per 1200 frames, pulling
            // the target down with it until game over freezes it.
            if (Actor.Tolerance < Actor.Tolerance_Target)
            {
                Actor.Tolerance += 0.1f;
                if (Actor.Tolerance > Actor.Tolerance_Target) Actor.Tolerance = Actor.Tolerance_Target;
            }
            else if (!Game_Over && Actor.Tolerance > 0)
            {
                Actor.Tolerance -= 1f / 1200;
                Actor.Tolerance_Target = Actor.Tolerance;
            }
        }
        /// <summary>
        /// The side views mirror for walking left by flipping the sprites and negating the x
        /// offsets of brow, eye, pupil and mouth. The front view uses the turn frames while the
        /// jacket comes off, and otherwise the fist or rest pose. The mouth is scaled only
        /// vertically, by Mouth_Scale clamped to 0.1 to 1.
        /// </summary>
        private void Actor_Draw()
        {
            if (Actor.Is_Facing_Side)
            {
                if (Actor.Is_Facing_Right)
                {
                    if (Actor.Is_Naked)
                        spriteBatch.Draw(image_naked_side, Actor.Position + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_naked_side.Width / 2, image_naked_side.Height), 1.0f, SpriteEffects.None, 0);
                    else
                        spriteBatch.Draw(image_cloth_side, Actor.Position + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_cloth_side.Width / 2, image_cloth_side.Height), 1.0f, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_side_brow, Actor.Position + Actor.Position_Brows_Side + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_brow.Width / 2, image_side_brow.Height / 2), 1.0f, SpriteEffects.None, 0);
                    if (Actor.Is_Blinking)
                        spriteBatch.Draw(image_side_blink, Actor.Position + Actor.Position_Eyes_Side + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_blink.Width / 2, image_side_blink.Height / 2), 1.0f, SpriteEffects.None, 0);
                    else
                    {
                        if (Actor.Show_Sad_Eyes)
                            spriteBatch.Draw(image_side_eye2, Actor.Position + Actor.Position_Eyes_Side + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_eye2.Width / 2, image_side_eye2.Height / 2), 1.0f, SpriteEffects.None, 0);
                        else
                            spriteBatch.Draw(image_side_eye, Actor.Position + Actor.Position_Eyes_Side + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_eye.Width / 2, image_side_eye.Height / 2), 1.0f, SpriteEffects.None, 0);
                        spriteBatch.Draw(image_pupil, Actor.Position + Actor.Pupil_Side + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1.0f, SpriteEffects.None, 0);
                    }
                    spriteBatch.Draw(image_side_mouth_open, Actor.Position + Actor.Position_Mouth_Side + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_mouth_open.Width / 2, image_side_mouth_open.Height / 2), new Vector2(1, MathHelper.Clamp(Actor.Mouth_Scale, 0.1f, 1f)), SpriteEffects.None, 0);
                }
                else
                {
                    if (Actor.Is_Naked)
                        spriteBatch.Draw(image_naked_side, Actor.Position + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_naked_side.Width / 2, image_naked_side.Height), 1.0f, SpriteEffects.FlipHorizontally, 0);
                    else
                        spriteBatch.Draw(image_cloth_side, Actor.Position + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_cloth_side.Width / 2, image_cloth_side.Height), 1.0f, SpriteEffects.FlipHorizontally, 0);
                    spriteBatch.Draw(image_side_brow, Actor.Position + new Vector2(-Actor.Position_Brows_Side.X, Actor.Position_Brows_Side.Y) + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_brow.Width / 2, image_side_brow.Height / 2), 1.0f, SpriteEffects.FlipHorizontally, 0);
                    if (Actor.Is_Blinking)
                        spriteBatch.Draw(image_side_blink, Actor.Position + new Vector2(-Actor.Position_Eyes_Side.X, Actor.Position_Eyes_Side.Y) + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_blink.Width / 2, image_side_blink.Height / 2), 1.0f, SpriteEffects.FlipHorizontally, 0);
                    else
                    {
                        if (Actor.Show_Sad_Eyes)
                            spriteBatch.Draw(image_side_eye2, Actor.Position + new Vector2(-Actor.Position_Eyes_Side.X, Actor.Position_Eyes_Side.Y) + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_eye2.Width / 2, image_side_eye2.Height / 2), 1.0f, SpriteEffects.FlipHorizontally, 0);
                        else
                            spriteBatch.Draw(image_side_eye, Actor.Position + new Vector2(-Actor.Position_Eyes_Side.X, Actor.Position_Eyes_Side.Y) + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_eye.Width / 2, image_side_eye.Height / 2), 1.0f, SpriteEffects.FlipHorizontally, 0);
                        spriteBatch.Draw(image_pupil, Actor.Position + new Vector2(-Actor.Pupil_Side.X, Actor.Pupil_Side.Y) + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1.0f, SpriteEffects.FlipHorizontally, 0);
                    }

                    spriteBatch.Draw(image_side_mouth_open, Actor.Position + new Vector2(-Actor.Position_Mouth_Side.X, Actor.Position_Mouth_Side.Y) + new Vector2(0, Actor.Walk_Y), null, Color.White, 0, new Vector2(image_side_mouth_open.Width / 2, image_side_mouth_open.Height / 2), new Vector2(1, MathHelper.Clamp(Actor.Mouth_Scale, 0.1f, 1f)), SpriteEffects.FlipHorizontally, 0);
                }
            }
            else
            {
                if (Actor.Is_Taking_Off_Jacket)
                {
                    if (Actor.Frame == 0) spriteBatch.Draw(image_turn1, Actor.Position, null, Color.White, 0, new Vector2(image_turn1.Width / 2, image_turn1.Height), 1.0f, SpriteEffects.None, 0);
                    if (Actor.Frame == 1) spriteBatch.Draw(image_turn2, Actor.Position, null, Color.White, 0, new Vector2(image_turn2.Width / 2, image_turn2.Height), 1.0f, SpriteEffects.None, 0);
                }
                else
                {
                    if (Actor.Is_Naked)
                    {
                        if (Actor.Is_Raising_Fist) spriteBatch.Draw(image_naked_front2, Actor.Position, null, Color.White, 0, new Vector2(image_naked_front2.Width / 2, image_naked_front2.Height), 1.0f, SpriteEffects.None, 0);
                        else spriteBatch.Draw(image_naked_front1, Actor.Position, null, Color.White, 0, new Vector2(image_naked_front1.Width / 2, image_naked_front1.Height), 1.0f, SpriteEffects.None, 0);
                    }
                    else
                    {
                        if (Actor.Is_Raising_Fist) spriteBatch.Draw(image_cloth_front2, Actor.Position, null, Color.White, 0, new Vector2(image_cloth_front2.Width / 2, image_cloth_front2.Height), 1.0f, SpriteEffects.None, 0);
                        else spriteBatch.Draw(image_cloth_front1, Actor.Position, null, Color.White, 0, new Vector2(image_cloth_front1.Width / 2, image_cloth_front1.Height), 1.0f, SpriteEffects.None, 0);
                    }
                }

                spriteBatch.Draw(image_front_brow[Actor.Brow_Frame], Actor.Position + Actor.Position_Brows_Front, null, Color.White, 0, new Vector2(image_front_brow[Actor.Brow_Frame].Width / 2, image_front_brow[Actor.Brow_Frame].Height / 2), 1.0f, SpriteEffects.None, 0);
                if (Actor.Is_Blinking)
                    spriteBatch.Draw(image_front_blink, Actor.Position + Actor.Position_Eyes_Front, null, Color.White, 0, new Vector2(image_front_blink.Width / 2, image_front_blink.Height / 2), 1.0f, SpriteEffects.None, 0);
                else
                {
                    if (Actor.Show_Sad_Eyes)
                        spriteBatch.Draw(image_front_eyes_open2, Actor.Position + Actor.Position_Eyes_Front, null, Color.White, 0, new Vector2(image_front_eyes_open2.Width / 2, image_front_eyes_open2.Height / 2), 1.0f, SpriteEffects.None, 0);
                    else
                         spriteBatch.Draw(image_front_eyes_open, Actor.Position + Actor.Position_Eyes_Front, null, Color.White, 0, new Vector2(image_front_eyes_open.Width / 2, image_front_eyes_open.Height / 2), 1.0f, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_pupil, Actor.Position + Actor.Pupil_Left, null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1.0f, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_pupil, Actor.Position + Actor.Pupil_Right, null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1.0f, SpriteEffects.None, 0);
                }
                
                spriteBatch.Draw(image_front_mouth_open, Actor.Position + Actor.Position_Mouth_Front, null, Color.White, 0, new Vector2(image_front_mouth_open.Width / 2, image_front_mouth_open.Height / 2), new Vector2(1, MathHelper.Clamp(Actor.Mouth_Scale, 0.1f, 1f)), SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// The fill bar rises from 25 pixels above the meter's bottom edge, covering Tolerance /
        /// Tolerance_Max of the inner height minus 50. At a ratio of 0.5 it fills half of that
        /// span.
        /// </summary>
        private void Meter_Draw()
        {
            spriteBatch.Draw(image_meter_bottom, new Vector2(200, 360), null, Color.White, 0, new Vector2(image_meter_bottom.Width / 2, image_meter_bottom.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_box, new Rectangle(200 - image_meter_bottom.Width / 2 + 2, (int)(MathHelper.Lerp(360 + image_meter_bottom.Height / 2 - 25, 360 - image_meter_bottom.Height / 2 + 25, Actor.Tolerance / Actor.Tolerance_Max)), image_meter_bottom.Width - 4, (int)(MathHelper.Lerp(0, image_meter_bottom.Height - 50, Actor.Tolerance / Actor.Tolerance_Max))), Color.LightCyan);
            spriteBatch.Draw(image_meter_top, new Vector2(200, 360), null, Color.White, 0, new Vector2(image_meter_top.Width / 2, image_meter_top.Height / 2), 1, SpriteEffects.None, 0);
            if (Game_Over) spriteBatch.Draw(image_meter_lose_red, new Vector2(200, 360 - image_meter_top.Height / 2 + 50), null, Color.White, 0, new Vector2(image_meter_lose_red.Width / 2, image_meter_lose_red.Height), 1, SpriteEffects.None, 0);
            else
            {
                // Above a tolerance of 3.96 the green marker shakes by up to a pixel; after game
                // over the red marker replaces it.
                if (Actor.Tolerance > 4 - 0.04) spriteBatch.Draw(image_meter_lose_green, new Vector2(200, 360 - image_meter_top.Height / 2 + 50) + new Vector2(MyMath.GetRandomInteger(-1, 1), MyMath.GetRandomInteger(-1, 1)), null, Color.White, 0, new Vector2(image_meter_lose_green.Width / 2, image_meter_lose_green.Height), 1, SpriteEffects.None, 0);
                else spriteBatch.Draw(image_meter_lose_green, new Vector2(200, 360 - image_meter_top.Height / 2 + 50), null, Color.White, 0, new Vector2(image_meter_lose_green.Width / 2, image_meter_lose_green.Height), 1, SpriteEffects.None, 0);
            }
            spriteBatch.Draw(image_stroke, new Vector2(200, 360 + image_meter_top.Height / 2 - 50 + 1), null, Color.White, 0, new Vector2(image_stroke.Width / 2, 0), 1, SpriteEffects.None, 0);

            // The A prompt mirrors the conditions checked in Heckler_Move, apart from the button
            // press itself.
            if (!startNakedTimer && !Game_Over && Stage_Fade == Stage_Fade_Max && !Actor.Is_Responding && !Heckle.IsPlaying) spriteBatch.Draw(image_big_a, new Vector2(200, 360 + image_meter_top.Height / 2 - 50), null, Color.White, 0, new Vector2(image_big_a.Width / 2, 0), 1, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Rebuilds the score strings shown in the table and resets every name scale to 0.75.
        /// FadeScreen calls it on entry, and Load_Set calls it after loading.
        /// </summary>
        private void Highscores_Init()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Display[i] = Highscore.Score[i].Score1.ToString();
                Highscore.Scale[i] = 0.75f;
            }
        }
        /// <summary>
        /// Leaving is blocked while a save is pending, so the table stays up until SaveData has
        /// run.
        /// </summary>
        private void Highscores_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            if (SaveGameRequested == 0 &&
                ((Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released) ||
                (Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)))
            {
                FadeTo(state.Title);
                MySoundBank.PlayCue("click");
            }
        }
        /// <summary>
        /// Names are right-aligned to x 540 by using their full width as the origin. Scores are
        /// left-aligned at x 740, and rows are 42 pixels apart from y 255.
        /// </summary>
        private void Highscores_Draw()
        {
            spriteBatch.Draw(image_title, Vector2.Zero, Color.White);
            spriteBatch.DrawString(Font2, "NAME", new Vector2(540, 213), new Color(131, 220, 229), 0, new Vector2(Font2.MeasureString("NAME").X, Font2.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font2, "SCORE", new Vector2(740, 213), new Color(131, 220, 229), 0, new Vector2(0, Font2.MeasureString("0").Y / 2), 1.0f, SpriteEffects.None, 0);

            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                spriteBatch.DrawString(Font2, Highscore.Score[i].Name, new Vector2(540, i * 42 + 255), Color.White, 0, new Vector2(Font2.MeasureString(Highscore.Score[i].Name).X, Font2.MeasureString("0").Y / 2), Highscore.Scale[i], SpriteEffects.None, 0);
                spriteBatch.DrawString(Font2, Highscore.Display[i], new Vector2(740, i * 42 + 255), Color.White, 0, new Vector2(0, Font2.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }

            if (SaveGameRequested == 0)
            {
                spriteBatch.Draw(image_control_back, new Vector2(1152 - image_control_back.Width, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1.0f, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "BACK", new Vector2(1152 - image_control_back.Width - 5 - Font.MeasureString("BACK").X * 0.75f, 648 - image_control_back.Height / 2 + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// Called every frame after a round has faded out. The first call decides whether the score
        /// beats the lowest slot. If it does, it opens the keyboard, waits for the name, inserts
        /// and sorts the entry, and on the next call requests a save and fades to the table;
        /// otherwise it fades to the title.
        /// </summary>
        private void Highscores_Name_Entry()
        {
            if (Highscore.Keyboard_Result == null)
            {
                Highscore.New = false;
                if (Highscore.Entered == false)
                {
                    // The table is kept sorted in descending order, so a score only qualifies if
                    // it beats the last of the ten slots.
                    if (Score > Highscore.Score[Highscore.Score.Length - 1].Score1)
                    {
                        Highscore.Entered = true;
                        Highscore.New = true;
                    }
                }
            }
            // Entered still true with New false means an entry has just finished. The save is
            // requested once and Entered is cleared.
            if (Highscore.New == false && Highscore.Entered == true)
            {
                Highscore.Entered = false;
                SaveGameRequested = 30;
            }
            if (Highscore.New == true)
            {
                if (Highscore.Keyboard_Result == null)
                {
                    // If the guide refuses the keyboard, Entered is cleared, and the next call
                    // treats the round as having no new score and fades to the title.
                    try
                    {
                        // The default text is the gamertag, or Player followed by the zero-based
                        // pad index when no profile is signed in.
                        if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null) Highscore.Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", "Player " + Primary_Pad, null, null);
                        else Highscore.Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag, null, null);
                    }
                    catch
                    {
                        Highscore.Entered = false;
                    }
                }
                else
                {
                    if (Highscore.Keyboard_Result.IsCompleted)
                    {
                        string s = Guide.EndShowKeyboardInput(Highscore.Keyboard_Result);
                        // When no text comes back, the same default name is used.
                        if (s == null)
                        {
                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null) s = "Player " + Primary_Pad;
                            else s = Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag;
                        }

                        // Names are cut to 15 characters.
                        if (s.Length > 15) s = s.Remove(15, s.Length - 15);

                        // The new score overwrites the last slot, and the table is re-sorted with
                        // s2 compared to s1, which gives descending order, so the old lowest entry
                        // drops out.
                        if (Score > Highscore.Score[Highscore.Score.Length - 1].Score1)
                        {
                            Highscore.Score[Highscore.Score.Length - 1].Name = s;
                            Highscore.Score[Highscore.Score.Length - 1].Score1 = Score;

                            List<score> newScore = new List<score>();
                            for (int i = 0; i < Highscore.Score.Length; i++) newScore.Add(Highscore.Score[i]);
                            newScore.Sort(
                            delegate(score s1, score s2)
                            {
                                return s2.Score1.CompareTo(s1.Score1);
                            });
                            for (int i = 0; i < Highscore.Score.Length; i++) Highscore.Score[i] = newScore[i];
                        }
                        Highscore.Keyboard_Result = null;
                    }
                }
            }
            // A pending save of exactly 30 means one was requested this frame, so the fade goes to
            // the highscore table; FadeScreen waits until the save has run. With no new score, the
            // fade returns to the title.
            if (Highscore.New == false || SaveGameRequested == 30)
            {
                if (SaveGameRequested == 30) FadeTo(state.Highscores);
                else FadeTo(state.Title);
            }
        }
        /// <summary>
        /// Only records the target screen and starts the fade; the switch happens later in
        /// FadeScreen. Calling it again mid-fade just changes the target.
        /// </summary>
        private void FadeTo(state next_state)
        {
            TargetState = next_state;
            Fade_Target = Fade_Speed;
        }
        /// <summary>
        /// With Fade_Speed at 15, Fade climbs from 1 to 15. On reaching 15, State becomes
        /// TargetState, the matching init runs and Fade_Target drops to 0. Fade then falls back to
        /// 0 over 15 more frames, and navigation resumes. Nothing moves while a save is pending.
        /// </summary>
        private void FadeScreen()
        {
            if (SaveGameRequested == 0)
            {
                if (Fade < Fade_Target)
                {
                    Fade += 1;

                    if (Fade >= Fade_Target)
                    {
                        Fade = Fade_Target;
                        State = TargetState;
                        // The init methods run while the screen is fully black, which hides their
                        // loads and resets.
                        if (State == state.SDG) SDG_Init();
                        if (State == state.Title) Init_Title();
                        if (State == state.Play) Init_Level();
                        if (State == state.Highscores) Highscores_Init();
                        Fade_Target = 0;
                    }
                }
                else if (Fade >= Fade_Target)
                {
                    Fade -= 1;
                    if (Fade <= Fade_Target)
                        Fade = Fade_Target;
                }
            }
        }
        /// <summary>
        /// Drives the blinking PAUSE text while paused.
        /// </summary>
        private int Pause_Counter;
        /// <summary>
        /// Pauses only what is currently playing, so UnPause_Game can resume just those by checking
        /// their paused states.
        /// </summary>
        private void Pause_Game()
        {
            if (Music.IsPlaying) Music.Pause();
            if (Heckle.IsPlaying) Heckle.Pause();
            if (MediaPlayer.State == MediaState.Playing) MediaPlayer.Pause();
            Pause = true;
        }
        /// <summary>
        /// Also clears Guide_Paused and stops the pause video. Check_Trial_Mode calls it too, to
        /// lift the upsell pause after a purchase.
        /// </summary>
        private void UnPause_Game()
        {
            if (Music.IsPaused) Music.Resume();
            if (Heckle.IsPaused) Heckle.Resume();
            if (MediaPlayer.State == MediaState.Paused) MediaPlayer.Resume();
            Pause = false;
            Guide_Paused = false;
            player.Stop();
        }

        /// <summary>
        /// Queues a message box, and Requested marks it as not yet shown. Error_Show uses the title
        /// to choose the follow-up action, so titles it checks must be passed exactly.
        /// </summary>
        private void Error_Call(PlayerIndex player, string title, string text, List<string> buttons, MessageBoxIcon alert)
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
        /// Shows the queued box once the guide is free, then waits for it to close and carries out
        /// the follow-up chosen by its title.
        /// </summary>
        private void Error_Show()
        {
            if (Error.Show)
            {
                // The box is opened only when the guide is free. If opening it throws, Requested
                // stays true and the next frame tries again.
                if (!Guide.IsVisible && Error.Requested)
                {
                    try
                    {
                        Error.Result = Guide.BeginShowMessageBox(Error.Player, Error.Title, Error.Text, Error.Buttons, 0, Error.Alert, null, null);
                        Error.Requested = false;
                    }
                    catch
                    {

                    }
                }
                if (!Error.Requested)
                {
                    if (Error.Result.IsCompleted)
                    {
                        int? Choice = null;
                        // WARNING is the quit prompt from Play_Nav. Button index 1, Return To
                        // Title Screen, stops the video and fades out; index 0 just closes the
                        // box.
                        if (Error.Title == "WARNING")
                        {
                            Choice = Guide.EndShowMessageBox(Error.Result);
                            if (Choice != null)
                            {
                                switch (Choice)
                                {
                                    case 1:
                                        player.Stop();
                                        FadeTo(state.Title);
                                        break;
                                }
                            }
                        }
                        else if (Error.Title == "Select Storage Device" || Error.Title == "Memory Unit Removed")
                        {
                            // These two titles reset loading so Check_Profile retries device
                            // selection. A removed memory unit also sets No_Load, which hides the
                            // LOADING banner.
                            if (Error.Title == "Memory Unit Removed") { Error.No_Load = true; }
                            DataLoaded = false;
                            StorageDeviceSelected = false;
                        }
                        else Guide.EndShowMessageBox(Error.Result);
                        // Clearing Show lets Update resume screen navigation on the next frame.
                        Error.Show = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the frame SaveGameRequested reaches 1 and blocks on the container's wait handle
        /// until it opens. It replaces any existing save file, copies the live table into
        /// savegamedata and writes it as XML. Any failure shows a Save Failed message instead of
        /// propagating.
        /// </summary>
        private void SaveData()
        {
            try
            {
                IAsyncResult result = Storage_Device.BeginOpenContainer(File_Name, null, null);
                result.AsyncWaitHandle.WaitOne();
                using StorageContainer container = Storage_Device.EndOpenContainer(result);
                result.AsyncWaitHandle.Close();

                string filename = File_Name + ".sav";
                if (container.FileExists(filename)) container.DeleteFile(filename);

                using Stream stream = container.CreateFile(filename);
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                // Save_Set must run before Serialize so the file holds the current live table.
                Save_Set();
                serializer.Serialize(stream, savegamedata);

                stream.Close();
                container.Dispose();
            }
            catch
            {
                Error_Call((PlayerIndex)Primary_Pad, "Save Failed", "Your highscores could not be saved to the Storage Device.", new List<string>() { "Ok" }, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Check_Profile calls this on every idle frame until DataLoaded is set. The first call
        /// opens the device selector, and later calls do nothing until it completes. It then opens
        /// the container and either reads the save file or creates an empty one.
        /// </summary>
        private void LoadData()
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
                    // A device already chosen is reused rather than read from the selector again.
                    if(Storage_Device == null) Storage_Device = StorageDevice.EndShowSelector(Selector_Result);
                    Container_Result = Storage_Device.BeginOpenContainer(File_Name, null, null);
                    // Blocks until the container opens, so the rest of this branch runs in a
                    // single frame.
                    Container_Result.AsyncWaitHandle.WaitOne();
                    Storage_Container = Storage_Device.EndOpenContainer(Container_Result);
                    Container_Result.AsyncWaitHandle.Close();

                    string filename = File_Name + ".sav";
                    // With no save file yet, an empty file is created, the table is blanked and a
                    // save of the blank table is requested in 30 frames, which overwrites the
                    // empty file.
                    if (!Storage_Container.FileExists(filename))
                    {
                        Stream st = Storage_Container.CreateFile(filename);

                        Create_Set();
                        SaveGameRequested = 30;

                        st.Close();
                        Storage_Container.Dispose();

                        DataLoaded = true;
                        return;
                    }
                    using Stream stream = Storage_Container.OpenFile(filename, FileMode.Open);
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                    // Deserialization replaces savegamedata with a new object, and Load_Set copies
                    // its entries into the live table.
                    savegamedata = (SaveGameData)serializer.Deserialize(stream);
                    Load_Set();

                    stream.Close();
                    Storage_Container.Dispose();

                    DataLoaded = true;
                }
            }
            catch
            {
                // Any failure while selecting, opening or reading sends the player back to Press
                // Start with a message pointing at the save file.
                if (Storage_Container != null) Storage_Container.Dispose();
                Error_Call((PlayerIndex)Primary_Pad, "Load Cancelled", "A Storage Device is required to play this game.  If the Storage Device was not removed, your SAVE file may have become corrupted.  Return to the Dashboard and delete " + File_Name + " from your Storage Device", new List<string>() { "Ok" }, MessageBoxIcon.Warning);
                Press_Start = true;
                FadeTo(state.Title);
            }
        }

        /// <summary>
        /// Blank entries have eight dots as the name and a score of zero.
        /// </summary>
        private void Create_Set()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Score[i].Name = "........";
                Highscore.Score[i].Score1 = 0;
            }
        }
        /// <summary>
        /// Copies field by field, so Highscore keeps its own score objects, then rebuilds the
        /// display strings.
        /// </summary>
        private void Load_Set()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                Highscore.Score[i].Name = savegamedata.Scores[i].Name;
                Highscore.Score[i].Score1 = savegamedata.Scores[i].Score1;
            }
            Highscores_Init();
        }
        /// <summary>
        /// Copies the live table into savegamedata just before SaveData serializes it.
        /// </summary>
        private void Save_Set()
        {
            for (int i = 0; i < Highscore.Score.Length; i++)
            {
                savegamedata.Scores[i].Name = Highscore.Score[i].Name;
                savegamedata.Scores[i].Score1 = Highscore.Score[i].Score1;
            }
        }
        /// <summary>
        /// After Start, a missing or guest profile on Primary_Pad sends the game back to Press
        /// Start, with a message for guests and the sign-in panel otherwise. A signed-in profile
        /// with no data yet drives LoadData. A disconnected device also returns to the title.
        /// </summary>
        private void Check_Profile()
        {
            if (Uses_Data)
            {
                if (!Press_Start && State != state.Load)
                {
                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null || Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsGuest)
                    {
                        Press_Start = true;
                        FadeTo(state.Title);
                        if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsGuest)
                            Error_Call((PlayerIndex)Primary_Pad, "Guest Profile", "This game cannot be played using a GUEST profile.", new List<string>() {"Ok"}, MessageBoxIcon.Warning);
                        else
                            Guide.ShowSignIn(1, false);
                    }
                    else if (!DataLoaded) LoadData();
                    else if (!Storage_Device.IsConnected)
                    {
                        // device was unplugged, return to title
                        Press_Start = true;
                        FadeTo(state.Title);
                    }
                }
            }
        }
        /// <summary>
        /// Fires once, when trial mode ends while the game runs: it resets the menu selection,
        /// removes the upsell and resumes play. I_Bought_The_Game stops it repeating, and it also
        /// hides the Unlock item from then on, because Menu_Move and Menu_Draw check
        /// Guide.IsTrialMode.
        /// </summary>
        private void Check_Trial_Mode()
        {
            if (!Guide.IsTrialMode && !I_Bought_The_Game)
            {
                // activate the game
                Menu_Selection = 0;
                I_Bought_The_Game = true;
                showMarketplace = false;
                UnPause_Game();
            }
        }
    }
}

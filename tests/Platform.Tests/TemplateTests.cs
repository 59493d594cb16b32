/*
 * Drives the template game from its start through the title, the menu and each menu item. Each
 * fact runs in a process of its own through Driver.Run and checks the game's fields, which it
 * reads by name. Menu items are reached by index with Choose, so the indexes 0 to 4 follow the
 * menu's order. Most checks come right after a Tap, which spans six frames (three held, three
 * released), so the game has reacted by then.
 */
using Microsoft.Xna.Framework.Audio;
using TEMPLATE;
using Xunit;

public class TemplateTests
{
    /// <summary>
    /// Until_Screen also waits for Fade and Fade_Target to be 0 before the press. Here one Start is
    /// enough: within the Tap's six frames Press_Start is cleared and DataLoaded is set.
    /// </summary>
    static void To_Menu(Driver d)
    {
        d.Until_Screen("Title");
        d.Tap(Driver.Start);
        Assert.False(d.Get<bool>("Press_Start"));
        Assert.True(d.Get<bool>("DataLoaded"));
    }

    [Fact]
    public void Start_comes_through_load_and_the_splash_to_the_title_and_its_music()
    {
        Driver.Run<Game1>(d =>
        {
            // The script gets its first turn after the first Update, while the screen is still
            // Load.
            Assert.Equal("Load", d.Screen);
            // Splash is awaited with a plain Until because it may still be fading; Title then
            // waits out its fade too.
            d.Until(() => d.Screen == "Splash");
            d.Until_Screen("Title");
            Assert.True(d.Get<bool>("Press_Start"));
            Assert.Equal("music_title", d.Get<Cue>("Music").Name);
            Assert.True(d.Get<Cue>("Music").IsPlaying);
        });
    }

    [Fact]
    public void Start_opens_the_menu_at_once_and_back_on_press_start_quits()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            d.Tap(Driver.Back);
            Assert.True(d.Get<bool>("Press_Start"));
            // A second Back at press start makes the game exit. game.Run then returns, Driver sets
            // Ended and releases the script, and the rest of the Tap's frames are skipped.
            d.Tap(Driver.Back);
            Assert.True(d.Has_Ended);
        });
    }

    [Fact]
    public void Menu_moves_with_pad_and_stick_wraps_over_five_items_and_b_returns()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // From item 0, Up wraps to 4, the last of five items; Down wraps back to 0.
            d.Tap(Driver.Up);
            Assert.Equal(4, d.Get<int>("Menu_Selection"));
            d.Tap(Driver.Down);
            Assert.Equal(0, d.Get<int>("Menu_Selection"));
            // Full positive Left_Y held for three frames moves the selection down by one, and full
            // negative moves it up by one.
            d.Stick(Driver.Left_Y, 32767);
            Assert.Equal(1, d.Get<int>("Menu_Selection"));
            d.Stick(Driver.Left_Y, -32767);
            Assert.Equal(0, d.Get<int>("Menu_Selection"));
            d.Tap(Driver.B);
            Assert.True(d.Get<bool>("Press_Start"));
        });
    }

    [Fact]
    public void Play_pauses_under_the_video_mutes_resumes_and_quits_to_the_title()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // Item 0 needs no move, so Choose only taps A.
            d.Choose(0);
            d.Until_Screen("Play");
            Assert.Equal("music_play", d.Get<Cue>("Music").Name);
            // While paused, the video player read as player stays Playing, and A toggles its
            // Volume between 0 and 1.
            d.Tap(Driver.Start);
            Assert.True(d.Get<bool>("Pause"));
            Assert.Equal("Playing", d.Get("player.State").ToString());
            d.Tap(Driver.A);
            Assert.Equal(0f, d.Get<float>("player.Volume"));
            d.Tap(Driver.A);
            Assert.Equal(1f, d.Get<float>("player.Volume"));
            d.Tap(Driver.B);
            Assert.False(d.Get<bool>("Pause"));
            // Back opens the Guide's quit box, whose text lands in the captured console output.
            // Answer 0 resumes in Play; answer 1 on the next Back goes to the title.
            d.Tap(Driver.Back);
            Assert.Contains("QUIT GAME?", d.Printed);
            Assert.True(d.Get<bool>("Pause"));
            d.Answer("0");
            d.Until(() => !d.Get<bool>("Pause"));
            Assert.Equal("Play", d.Screen);
            d.Tap(Driver.Back);
            d.Answer("1");
            d.Until_Screen("Title");
        });
    }

    [Fact]
    public void Music_toggles_its_label_and_the_music_volume()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // Once item 1 is taken, Music_Is_On is false and the first entry of the volume array
            // is 0. A further A sets them to true and 1.
            d.Choose(1);
            Assert.False(d.Get<bool>("Music_Is_On"));
            Assert.Equal(0f, d.Get<float[]>("Volume._volume")[0]);
            d.Tap(Driver.A);
            Assert.True(d.Get<bool>("Music_Is_On"));
            Assert.Equal(1f, d.Get<float[]>("Volume._volume")[0]);
        });
    }

    [Fact]
    public void DalsaZa_games_browse_the_56_covers_zoom_and_leave()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // Item 2 opens MIROVIA with every cover loaded and the browse at image 28.
            d.Choose(2);
            d.Until_Screen("MIROVIA");
            Assert.All(d.Get<object[]>("image_covers"), Assert.NotNull);
            Assert.Equal(28, d.Get<int>("DalsaZaSection.Image"));
            // A move animates, so each check waits for Move_Duration to reach 0 before reading
            // Image. Right steps to 29, and full left stick steps back to 28.
            d.Tap(Driver.Right);
            d.Until(() => d.Get<int>("DalsaZaSection.Move_Duration") == 0);
            Assert.Equal(29, d.Get<int>("DalsaZaSection.Image"));
            d.Stick(Driver.Left_X, -32767);
            d.Until(() => d.Get<int>("DalsaZaSection.Move_Duration") == 0);
            Assert.Equal(28, d.Get<int>("DalsaZaSection.Image"));
            // A zooms until Zoom_Timer reaches its maximum, and B zooms back to 0 while staying on
            // MIROVIA. Only Back returns to the title.
            d.Tap(Driver.A);
            d.Until(() => d.Get<float>("DalsaZaSection.Zoom_Timer") == d.Get<float>("DalsaZaSection.Zoom_Timer_Max"));
            d.Tap(Driver.B);
            d.Until(() => d.Get<float>("DalsaZaSection.Zoom_Timer") == 0);
            Assert.Equal("MIROVIA", d.Screen);
            d.Tap(Driver.Back);
            d.Until_Screen("Title");
        });
    }

    [Fact]
    public void Awards_scroll_with_the_left_stick_and_b_returns()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            d.Choose(3);
            d.Until_Screen("Awards");
            // The stick is held for 30 frames instead of the default 3, long enough for Award_Y to
            // go below 0.
            d.Stick(Driver.Left_Y, 32767, 30);
            Assert.True(d.Get<float>("Award_Y") < 0);
            d.Tap(Driver.B);
            d.Until_Screen("Title");
        });
    }

    [Fact]
    public void Unlock_full_game_needs_a_live_profile()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            d.Choose(4);
            // Two frames let the message box print. Each run starts in a new process with nobody
            // signed in, so the message asks for a LIVE profile.
            d.Frames(2);
            Assert.Contains("MESSAGE FOR PLAYER 1", d.Printed);
            Assert.Contains("A LIVE profile is also required", d.Printed);
        });
    }
}

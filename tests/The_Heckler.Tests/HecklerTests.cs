/*
 * Drives The Heckler through sign-in, save making and loading, the menu, the monologue, heckling,
 * highscores, the trial limits and an unplugged pad. Each Driver.Run is a process of its own. The
 * runs of one fact share a save folder, so a later run can check what an earlier one saved, while
 * each fact starts with no save. Facts that leave Guide.SimulateTrialMode alone run as a trial,
 * where the menu has six items. The video's state is read straight from the MediaPlayer reached
 * through the Game alias.
 */
extern alias Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using TEMPLATE;
using The_Heckler;
using Xunit;
using Media = Game::Microsoft.Xna.Framework.Media.MediaPlayer;

public class HecklerTests
{
    /// <summary>
    /// On Linux, .NET takes LocalApplicationData from XDG_DATA_HOME. Driver.Run points that at a
    /// new temporary folder for each test and passes it on to that test's runs, so this is the save
    /// the game under test writes.
    /// </summary>
    static string Save_File
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames", "The_Heckler_Save", "The_Heckler_Save.sav"); }
    }

    // Start signs a profile in the first time; Start again opens or makes the save, then the menu.
    static void To_Menu(Driver d)
    {
        // The second press has to wait for DataLoaded, for no save request in progress and for
        // Press_Start to be cleared, because making or opening the save takes several frames.
        d.Until_Screen("Title");
        d.Tap(Driver.Start);
        d.Until_Screen("Title");
        d.Tap(Driver.Start);
        d.Until(() => d.Get<bool>("DataLoaded") && d.Get<int>("SaveGameRequested") == 0 && !d.Get<bool>("Press_Start"));
    }

    static void Play(Driver d)
    {
        // Choose(0) switches to Play within the Tap, but the stage fades in. The tests start only
        // once Stage_Fade has reached Stage_Fade_Max.
        To_Menu(d);
        d.Choose(0);
        Assert.Equal("Play", d.Screen);
        d.Until(() => d.Get<float>("Stage_Fade") == d.Get<float>("Stage_Fade_Max"));
    }

    // heckles while he speaks, until done() or the heckle count is reached
    static void Heckle(Driver d, int count, Func<bool> done)
    {
        for (int i = 0; i < count && !done(); i++)
        {
            // A tap is sent only when the video has played past 200 ms, the Heckle cue has stopped
            // and the actor is not responding, so no press lands during the previous heckle or its
            // reply. done() comes first, so the wait ends at once when the goal is met.
            d.Until(() => done() || Media.State == Microsoft.Xna.Framework.Media.MediaState.Playing && Media.PlayPosition.TotalMilliseconds > 200
                           && !d.Get<Cue>("Heckle").IsPlaying && !d.Get<bool>("Actor.Is_Responding"));
            // done() is checked again because the wait may have ended on it, and then no press is
            // made.
            if (!done()) d.Tap(Driver.A);
        }
    }

    [Fact]
    public void Start_comes_through_load_and_the_splash_to_the_title_and_its_music()
    {
        Driver.Run<Game1>(d =>
        {
            Assert.Equal("Load", d.Screen);
            d.Until(() => d.Screen == "Splash");
            d.Until_Screen("Title");
            Assert.True(d.Get<bool>("Press_Start"));
            // This game's title cue is named music.
            Assert.Equal("music", d.Get<Cue>("Music").Name);
            Assert.True(d.Get<Cue>("Music").IsPlaying);
        });
    }

    [Fact]
    public void Start_signs_in_then_makes_or_opens_the_save_and_back_on_press_start_quits()
    {
        Driver.Run<Game1>(d =>
        {
            d.Until_Screen("Title");
            // The first Start signs in a gamer whose gamertag is the machine's user name, and it
            // writes no save yet.
            d.Tap(Driver.Start);
            d.Until_Screen("Title");
            Assert.True(d.Get<bool>("Press_Start"));
            Assert.Equal(Environment.UserName, Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
            Assert.False(File.Exists(Save_File));
            // The second Start makes the save: SaveGameRequested goes above 0 and back to 0, and
            // the file then holds ten blank entries. Splitting on a tag and subtracting one counts
            // its matches; for example, ten matches give eleven parts.
            d.Tap(Driver.Start);
            d.Until(() => d.Get<int>("SaveGameRequested") > 0);
            d.Until(() => d.Get<int>("SaveGameRequested") == 0);
            string save = File.ReadAllText(Save_File);
            Assert.Equal(10, save.Split("<Name>........</Name>").Length - 1);
            Assert.Equal(10, save.Split("<Score1>0</Score1>").Length - 1);
            Assert.False(d.Get<bool>("Press_Start"));
            // Back returns to press start. The next Start finds the save and loads it with
            // SaveGameRequested left at 0.
            d.Tap(Driver.Back);
            Assert.True(d.Get<bool>("Press_Start"));
            d.Tap(Driver.Start);
            d.Until(() => d.Get<bool>("DataLoaded") && !d.Get<bool>("Press_Start"));
            Assert.Equal(0, d.Get<int>("SaveGameRequested"));
            // Deleting the SavedGames folder, two levels above the file, sends the running game
            // back to press start on its own.
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(Save_File)), true);
            d.Until(() => d.Get<bool>("Press_Start"));
            d.Until_Screen("Title");
            d.Tap(Driver.Back);
            Assert.True(d.Has_Ended);
        });
        // The next run shares this data folder, so its second Start opens this unreadable file.
        // The game prints Load Cancelled and stays at press start.
        Directory.CreateDirectory(Path.GetDirectoryName(Save_File));
        File.WriteAllText(Save_File, "not a save");
        Driver.Run<Game1>(d =>
        {
            d.Until_Screen("Title");
            d.Tap(Driver.Start);
            d.Until_Screen("Title");
            d.Tap(Driver.Start);
            d.Until(() => d.Printed.Contains("Load Cancelled"));
            Assert.True(d.Get<bool>("Press_Start"));
        });
    }

    [Fact]
    public void Menu_moves_with_pad_and_stick_wraps_over_six_items_in_trial_and_b_returns()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // In trial the menu has six items, so Up from 0 wraps to 5.
            d.Tap(Driver.Up);
            Assert.Equal(5, d.Get<int>("Menu_Selection"));
            d.Tap(Driver.Down);
            Assert.Equal(0, d.Get<int>("Menu_Selection"));
            d.Stick(Driver.Left_Y, 32767);
            Assert.Equal(1, d.Get<int>("Menu_Selection"));
            d.Stick(Driver.Left_Y, -32767);
            Assert.Equal(0, d.Get<int>("Menu_Selection"));
            d.Tap(Driver.B);
            Assert.True(d.Get<bool>("Press_Start"));
        });
    }

    [Fact]
    public void Monologue_goes_line_by_line_to_the_naked_lines_and_lose_then_back_to_the_title()
    {
        Driver.Run<Game1>(d =>
        {
            // Trial mode is cleared so that the trial limits don't stop the run.
            Guide.SimulateTrialMode = false;
            Play(d);
            // Waiting for Speech_Position 1 makes sure the monologue has begun. Set then writes
            // the field directly: 22 jumps to the naked lines, after which the position restarts
            // at 0 with the jacket coming off.
            d.Until(() => d.Get<int>("Actor.Speech_Position") == 1);
            d.Set("Actor.Speech_Position", 22);
            d.Until(() => d.Get<bool>("Actor.Is_Naked"));
            Assert.True(d.Get<bool>("Actor.Is_Taking_Off_Jacket"));
            Assert.Equal(0, d.Get<int>("Actor.Speech_Position"));
            // Position 17 runs the monologue into Game_Over with no heckle, which ends on the
            // title with a score of 0.
            d.Set("Actor.Speech_Position", 17);
            d.Until(() => d.Get<bool>("Game_Over"));
            d.Until_Screen("Title");
            Assert.Equal(0, d.Get<int>("Score"));
        });
    }

    [Fact]
    public void Heckling_him_off_stage_enters_a_highscore_that_is_saved_loaded_next_run_and_sorted()
    {
        Driver.Run<Game1>(d =>
        {
            Guide.SimulateTrialMode = false;
            Play(d);
            // The loop sends at most twenty heckles and stops as soon as Game_Over is set, with
            // Tolerance then at 5.
            Heckle(d, 20, () => d.Get<bool>("Game_Over"));
            Assert.True(d.Get<bool>("Game_Over"));
            Assert.Equal(5f, d.Get<float>("Actor.Tolerance"));
            // The name typed at the keyboard is cut to its first 15 characters, so Heckler Tester
            // 2000 is kept as Heckler Tester with its trailing space.
            d.Answer("Heckler Tester 2000");
            d.Until_Screen("Highscores");
            Assert.Contains("NEW HIGHSCORE!", d.Printed);
            // The new score heads the table, shows as text in Display and is already in the save
            // file.
            int points = d.Get<int>("Score");
            Assert.True(points > 0);
            Assert.Equal("Heckler Tester ", d.Get<score[]>("Highscore.Score")[0].Name);
            Assert.Equal(points, d.Get<score[]>("Highscore.Score")[0].Score1);
            Assert.Equal(points.ToString(), d.Get<string[]>("Highscore.Display")[0]);
            Assert.Contains("<Score1>" + points + "</Score1>", File.ReadAllText(Save_File));
        });
        // The second run opens the same save, so the entry comes back on the highscores screen,
        // which is menu item 1.
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            d.Choose(1);
            d.Until_Screen("Highscores");
            Assert.Equal("Heckler Tester ", d.Get<score[]>("Highscore.Score")[0].Name);
            Assert.Equal(d.Get<score[]>("Highscore.Score")[0].Score1.ToString(), d.Get<string[]>("Highscore.Display")[0]);
            Assert.Contains("<Score1>" + d.Get<score[]>("Highscore.Score")[0].Score1 + "</Score1>", File.ReadAllText(Save_File));
        });
        Driver.Run<Game1>(d =>
        {
            Guide.SimulateTrialMode = false;
            Play(d);
            Heckle(d, 20, () => d.Get<bool>("Game_Over"));
            // A null answer gives the keyboard no text, and the entry takes the user name instead.
            // With two scores above 0, the table must be in descending order.
            d.Answer(null);
            d.Until_Screen("Highscores");
            score[] scores = d.Get<score[]>("Highscore.Score");
            Assert.Contains(scores, s => s.Name == Environment.UserName && s.Score1 == d.Get<int>("Score"));
            Assert.Equal(2, scores.Count(s => s.Score1 > 0));
            Assert.Equal(scores.Select(s => s.Score1).OrderByDescending(s => s), scores.Select(s => s.Score1));
        });
    }

    [Fact]
    public void Trial_stops_after_five_heckles_and_when_the_naked_timer_runs_out()
    {
        Driver.Run<Game1>(d =>
        {
            // In trial, heckling stops at the fifth heckle with the marketplace shown and the game
            // paused.
            Play(d);
            Heckle(d, 5, () => d.Get<bool>("showMarketplace"));
            Assert.True(d.Get<bool>("showMarketplace"));
            Assert.True(d.Get<bool>("Pause"));
            // A opens one message box. After it is answered and the Guide closes, five more frames
            // must not open another, so the message appears exactly once in the output.
            d.Tap(Driver.A);
            Assert.Contains("MESSAGE FOR PLAYER 1", d.Printed);
            d.Answer("0");
            d.Until(() => !Guide.IsVisible);
            d.Frames(5);
            Assert.Single(d.Printed.Split("MESSAGE FOR PLAYER 1").Skip(1));
        });
        Driver.Run<Game1>(d =>
        {
            Play(d);
            // This run jumps to the naked lines. Their timer also brings up the marketplace in
            // trial, and leaving trial mode then clears it and unpauses.
            d.Set("Actor.Speech_Position", 22);
            d.Until(() => d.Get<bool>("startNakedTimer"));
            d.Until(() => d.Get<bool>("showMarketplace"));
            Assert.True(d.Get<bool>("Pause"));
            Guide.SimulateTrialMode = false;
            d.Until(() => !d.Get<bool>("showMarketplace") && !d.Get<bool>("Pause"));
        });
    }

    [Fact]
    public void Play_pauses_under_the_video_mutes_resumes_and_quits_to_the_title()
    {
        Driver.Run<Game1>(d =>
        {
            Play(d);
            // In this game Start both pauses and resumes. The video keeps Playing under the pause
            // while A toggles its volume.
            d.Tap(Driver.Start);
            Assert.True(d.Get<bool>("Pause"));
            Assert.Equal("Playing", d.Get("player.State").ToString());
            d.Tap(Driver.A);
            Assert.Equal(0f, d.Get<float>("player.Volume"));
            d.Tap(Driver.A);
            Assert.Equal(1f, d.Get<float>("player.Volume"));
            d.Tap(Driver.Start);
            Assert.False(d.Get<bool>("Pause"));
            // Back asks QUIT GAME? through the Guide. Answer 0 stays in Play; answer 1 on the next
            // Back goes to the title.
            d.Tap(Driver.Back);
            Assert.Contains("QUIT GAME?", d.Printed);
            d.Answer("0");
            d.Until(() => !d.Get<bool>("Pause"));
            Assert.Equal("Play", d.Screen);
            d.Tap(Driver.Back);
            d.Answer("1");
            d.Until_Screen("Title");
        });
    }

    [Fact]
    public void Highscores_show_the_ten_scores_and_b_returns()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            d.Choose(1);
            d.Until_Screen("Highscores");
            // With a fresh save all ten entries are blank: a name of eight dots and a displayed 0.
            Assert.All(d.Get<score[]>("Highscore.Score"), s => Assert.Equal("........", s.Name));
            Assert.All(d.Get<string[]>("Highscore.Display"), s => Assert.Equal("0", s));
            d.Tap(Driver.B);
            d.Until_Screen("Title");
        });
    }

    [Fact]
    public void Music_toggles_its_label_and_the_music_volume()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // Once item 2 is taken, both the flag and the first volume entry read off, and A turns
            // them on.
            d.Choose(2);
            Assert.False(d.Get<bool>("Music_Is_On"));
            Assert.Equal(0f, d.Get<float[]>("Volume._volume")[0]);
            d.Tap(Driver.A);
            Assert.True(d.Get<bool>("Music_Is_On"));
            Assert.Equal(1f, d.Get<float[]>("Volume._volume")[0]);
        });
    }

    [Fact]
    public void All_our_games_browse_the_59_covers_zoom_and_leave()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // Item 3 opens SDG at image 29. Full right stick steps to 30 and Left steps back to
            // 29, each waiting for Move_Duration to reach 0. Back ends the zoom, and B leaves to
            // the title.
            d.Choose(3);
            d.Until_Screen("SDG");
            Assert.All(d.Get<object[]>("image_covers"), Assert.NotNull);
            Assert.Equal(29, d.Get<int>("SDG.Image"));
            d.Stick(Driver.Left_X, 32767);
            d.Until(() => d.Get<int>("SDG.Move_Duration") == 0);
            Assert.Equal(30, d.Get<int>("SDG.Image"));
            d.Tap(Driver.Left);
            d.Until(() => d.Get<int>("SDG.Move_Duration") == 0);
            Assert.Equal(29, d.Get<int>("SDG.Image"));
            d.Tap(Driver.A);
            d.Until(() => d.Get<float>("SDG.Zoom_Timer") == d.Get<float>("SDG.Zoom_Timer_Max"));
            d.Tap(Driver.Back);
            d.Until(() => d.Get<float>("SDG.Zoom_Timer") == 0);
            Assert.Equal("SDG", d.Screen);
            d.Tap(Driver.B);
            d.Until_Screen("Title");
        });
    }

    [Fact]
    public void Awards_scroll_with_the_left_stick_and_b_returns()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            d.Choose(4);
            d.Until_Screen("Awards");
            // The stick is held for 30 frames so that Award_Y gets below 0.
            d.Stick(Driver.Left_Y, 32767, 30);
            Assert.True(d.Get<float>("Award_Y") < 0);
            d.Tap(Driver.Back);
            d.Until_Screen("Title");
        });
    }

    [Fact]
    public void Unlock_full_game_needs_a_live_profile_and_a_purchase_removes_it()
    {
        Driver.Run<Game1>(d =>
        {
            To_Menu(d);
            // In trial the last item, 5, is the unlock. After the box is answered, clearing trial
            // mode sets I_Bought_The_Game and the menu drops to five items, so Up from 0 wraps to
            // 4.
            d.Choose(5);
            d.Frames(2);
            Assert.Contains("MESSAGE FOR PLAYER 1", d.Printed);
            d.Answer("0");
            Guide.SimulateTrialMode = false;
            d.Until(() => d.Get<bool>("I_Bought_The_Game"));
            d.Tap(Driver.Up);
            Assert.Equal(4, d.Get<int>("Menu_Selection"));
        });
    }

    [Fact]
    public void Unplugging_the_pad_during_play_says_gamepad_1_disconnected()
    {
        Driver.Run<Game1>(d =>
        {
            Play(d);
            // Unplug detaches SDL's virtual pad in mid-play. Driver's closing Unplug then finds
            // Pad cleared and does nothing.
            d.Unplug();
            d.Until(() => d.Printed.Contains("GAMEPAD 1 DISCONNECTED"));
        });
    }
}

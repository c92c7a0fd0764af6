/*
 * Drives the whole game through Host, as the start example does, and checks the lines it prints.
 * xUnit builds a fresh instance for each test. Its constructor deletes the saved prefs file, turns
 * payment off, captures the console and registers the scenes. A test then starts the app with
 * Engine.Start, sends commands through Do and counts exact printed lines with Seen. The tests run
 * one at a time because they share the console, the prefs file and the engine's statics.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the start example joins it: its scenes, taps, touches and time; what it shows is read off the console.
public class GameTests
{
    StringWriter screen = new StringWriter();

    public GameTests()
    {
        // Deleted first so that progress saved by an earlier test can't leak in. Prefs a test sets
        // before Engine.Start are what User_Data's Awake loads.
        File.Delete("PlayerPrefs.txt");
        UnityPurchasing.pays = false;
        Console.SetOut(screen);
        Host.Register();
    }

    void Do(params string[] lines)
    {
        foreach (string line in lines)
            Host.Run(line);
    }

    int Seen(string line)
    {
        // Counts only whole lines equal to the given one. A line with more text after it doesn't
        // count, so the tests that need a prefix use Contains on the whole output instead.
        return screen.ToString().Split(Environment.NewLine).Count(l => l == line);
    }

    void Menu()
    {
        // Two seconds is 100 frames, well past the one-second load of the menu.
        Engine.Start("start");
        Do("wait 2");
    }

    // A game past its tutorial, 0.44 s in.
    void Play()
    {
        // The tutorial test leaves this key out, so that test's first game stops for its tutorial.
        PlayerPrefs.SetInt("first_play", 1);
        Menu();
        Do("Menu_script.Play_btn", "wait 2.5");
    }

    [Fact]
    public void Start_up_shows_the_menu_with_the_saved_progress_after_its_delay()
    {
        PlayerPrefs.SetInt("diamonds", 12);
        PlayerPrefs.SetInt("highscore", 34);
        Engine.Start("start");
        // 0.9 s is 45 frames, and the menu has not loaded yet; 0.3 s more makes 60 frames, and by
        // then the menu shows the saved 12 diamonds and highscore 34.
        Do("wait 0.9");
        Assert.Equal(0, Seen("scene menu"));
        Do("wait 0.3");
        Assert.Equal(1, Seen("music menu_music"));
        Assert.Equal(1, Seen("diamonds_txt: 12"));
        Assert.Equal(1, Seen("highscore_txt: 34"));
    }

    [Fact]
    public void Birds_wrap_round_and_only_an_unlocked_one_is_selected()
    {
        // With bird1 saved as unlocked and the scene default {1, 0, 0}, only bird2 is locked.
        // prev_bird from bird 0 wraps to the locked bird2, so the selection stays 0. next_bird
        // wraps to bird0, and then to bird1, which is selected.
        PlayerPrefs.SetInt("bird1", 1);
        Menu();
        Do("Menu_script.prev_bird");
        Assert.Equal(1, Seen("shown bird2"));
        Assert.Equal(1, Seen("shown lock"));
        Assert.Equal(1, Seen("disabled play_btn"));
        Assert.Equal(0, User_Data.Instance.bird_selected);

        Do("Menu_script.next_bird");
        Assert.Equal(1, Seen("shown bird0"));
        Do("Menu_script.next_bird");
        Assert.Equal(1, Seen("enabled play_btn"));
        Assert.Equal(1, User_Data.Instance.bird_selected);
    }

    [Fact]
    public void Buying_a_bird_spends_diamonds_only_when_there_are_enough()
    {
        PlayerPrefs.SetInt("diamonds", 150);
        Menu();
        // 150 diamonds buy bird1 for 100, leaving 50 in the prefs. Bird2 costs 250 and is refused,
        // so both the count and its lock stay.
        Do("Menu_script.next_bird", "Menu_script.buy_bird");
        Assert.Equal(1, Seen("enabled play_btn"));
        Assert.Equal(50, PlayerPrefs.GetInt("diamonds"));
        Assert.Equal(1, PlayerPrefs.GetInt("bird1"));

        Do("Menu_script.next_bird", "Menu_script.buy_bird");
        Assert.Equal(1, Seen("shown not_enough_screen"));
        Assert.Equal(50, User_Data.Instance.diamonds);
        Assert.Equal(0, User_Data.Instance.birds_unlocked[2]);
    }

    [Fact]
    public void Shop_panels_open_and_close()
    {
        Menu();
        Do("Menu_script.shop_btn");
        Assert.Equal(1, Seen("shown shop_screen"));
        // The second word reaches select_screen as its string argument.
        Do("Menu_script.select_screen not_enough");
        Assert.Equal(1, Seen("hidden shop_screen"));
        Assert.Equal(1, Seen("shown not_enough_screen"));
        Do("Menu_script.back_btn");
        Assert.Equal(1, Seen("hidden not_enough_screen"));
    }

    [Fact]
    public void Store_grants_an_offer_only_when_it_is_paid()
    {
        Menu();
        // With payment off, every purchase fails and nothing is granted.
        Do("Menu_script.Offer1", "Menu_script.Offer2", "Menu_script.Offer3", "Menu_script.Offer4");
        Assert.Equal(0, User_Data.Instance.diamonds);
        Assert.False(IAPManager.Instance.IsAdFree);
        Assert.Equal(0, User_Data.Instance.birds_unlocked[2]);

        UnityPurchasing.pays = true;
        Do("Menu_script.Offer2", "Menu_script.Offer3", "Menu_script.Offer1");
        // 1100 is the sum of the two diamond products, 100 and 1000.
        Assert.Equal(1100, PlayerPrefs.GetInt("diamonds"));
        // Engine.Start clears the scripts' statics, so the ad-free state seen after this comes
        // from what was saved.
        Menu();
        Assert.True(IAPManager.Instance.IsAdFree);
        Do("Menu_script.Offer4");
        Assert.Equal(new[] { 1, 1, 1 }, User_Data.Instance.birds_unlocked);
    }

    [Fact]
    public void Store_grants_nothing_for_an_offer_that_is_not_available()
    {
        UnityPurchasing.pays = true;
        Engine.Start("start");
        // Emptied after the scene's Awake calls but before any frame, so code that runs in the
        // first frame sees it. The purchasing stub then marks that product as not available.
        IAPManager.Instance.diamonds_item1 = string.Empty;
        Do("wait 2", "Menu_script.Offer2");
        Assert.Equal(0, User_Data.Instance.diamonds);
    }

    [Fact]
    public void Play_starts_the_game_and_a_revived_score_carries_into_the_next_one()
    {
        Play();
        Assert.Equal(1, Seen("scene Loading"));
        Assert.Equal(1, Seen("music gameplay_music"));
        Assert.Equal(1, Seen("score_txt: 0"));

        // Two tiles score 2, and the wall ends the game. save_me's video always plays to the end
        // here and revives the bird. retry_game then loads the game scene again, and the second
        // game starts at that score.
        Do("hit tile", "hit tile", "hit wall", "Ingame_gui.save_me", "Ingame_gui.retry_game", "wait 2.5");
        Assert.Equal(2, Seen("scene game"));
        Assert.Equal(2, GameManager.instance.current_score);
    }

    [Fact]
    public void Tutorial_pauses_the_first_game_only()
    {
        Menu();
        // Without first_play saved, this is the first game, so the tutorial is due.
        Do("Menu_script.Play_btn", "wait 2.5", "hit tile");
        Assert.Equal(0, Seen("shown tutorial"));
        Do("wait 1.5", "hit tile");
        Assert.Equal(1, Seen("shown tutorial"));
        // Of the two hits only one scored. After end_tutorial the next hit scores again.
        Assert.Equal(1, GameManager.instance.current_score);
        Do("GameManager.end_tutorial", "hit tile");
        Assert.Equal(2, GameManager.instance.current_score);

        // Five more seconds into the retried game show no second tutorial and leave the game
        // unpaused.
        Do("Ingame_gui.retry_game", "wait 5");
        Assert.Equal(1, Seen("shown tutorial"));
        Assert.False(GameManager.instance.game_paused);
    }

    [Fact]
    public void Tiles_score_spawn_higher_and_speed_up_in_the_last_second_of_each_20()
    {
        Play();
        GameManager game = GameManager.instance;
        Do("hit tile");
        Assert.Equal(1, game.current_score);
        // One tile moves the spawn height to 46.8 and makes a new tile, while the speed stays at
        // 2.
        Assert.Equal(46.8f, game.y_pos, 3);
        Assert.Contains("made tile", screen.ToString());
        Assert.Equal(2f, game.falling_objects_speed);

        // About 20 s in, each hit logs a difficulty increase, and four of them take the speed from
        // 2 to 2.8.
        Do("wait 19", "hit tile", "hit tile", "hit tile", "hit tile");
        Assert.Equal(4, Seen("log Difficulty increase"));
        Assert.Equal(2.8f, game.falling_objects_speed, 3);
        // Two more hits log and reach 3. After a further second, the next hit logs nothing, so the
        // count stays at 6.
        Do("hit tile", "hit tile", "wait 1", "hit tile");
        Assert.Equal(6, Seen("log Difficulty increase"));
        Assert.Equal(3f, game.falling_objects_speed, 3);
    }

    [Fact]
    public void Moving_walls_speed_up_then_slow_back_to_0()
    {
        Play();
        GameManager game = GameManager.instance;
        Do("wait 19", "hit tile", "wait 20", "hit tile");
        // Hits a frame apart, at most 200 of them, until the walls start moving.
        for (int i = 0; i < 200 && game.walls_speed == 0f; i++)
            Do("hit tile", "wait 0.02");
        Do("wait 1");
        Assert.True(game.walls_speed >= 0.5f);
        Do("wait 8");
        Assert.Equal(0f, game.walls_speed);
    }

    [Fact]
    public void Diamonds_picked_up_are_counted_and_saved()
    {
        Play();
        // Each picked-up diamond is saved at once and its object destroyed, so none tagged
        // "diamond" is left.
        Do("hit diamond", "hit diamond");
        Assert.Equal(2, PlayerPrefs.GetInt("diamonds"));
        Assert.Equal(2, Seen("sound gain_diamond"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("diamond"));
    }

    [Fact]
    public void Power_ups_last_10_seconds_one_at_a_time_and_each_saves_the_bird_its_way()
    {
        Play();
        GameManager game = GameManager.instance;
        // While godmode runs, the power pick-up doesn't take over, so the projectile neither
        // counts as a diamond nor kills the bird.
        Do("hit godmode", "hit power", "hit projectile");
        Assert.False(game.player_power);
        Assert.False(game.game_over);
        // At 10.2 s the warning sign has shown once and the bird is still invisible. By 13.2 s it
        // has shown three times and the power-up is over.
        Do("wait 10.2");
        Assert.Equal(1, Seen("shown warning_sign"));
        Assert.True(game.player_invisible);
        Do("wait 3");
        Assert.Equal(3, Seen("shown warning_sign"));
        Assert.False(game.player_invisible);

        Do("hit nowalls", "hit wall");
        Assert.False(game.game_over);
        // Waits out nowalls, then power turns a projectile into one diamond.
        Do("wait 13.2", "hit power", "hit projectile");
        Assert.Equal(1, User_Data.Instance.diamonds);
        Assert.False(game.game_over);
    }

    [Fact]
    public void Game_over_counts_the_match_saves_only_a_beaten_highscore_and_counts_down_save_me()
    {
        PlayerPrefs.SetInt("highscore", 1);
        Play();
        // The saved highscore is 1 and this game scores 0, so it isn't beaten.
        Do("hit wall");
        Assert.True(GameManager.instance.game_over);
        Assert.Equal(1, User_Data.Instance.matches_played);
        Assert.Equal(1, Seen("shown gameover_menu"));
        Assert.Equal(1, Seen("hidden bird"));
        // At 9.5 s the timer reads 1 and the button still works. By 10.2 s the button is disabled.
        Do("wait 9.5");
        Assert.Equal(1, Seen("timertxt: 1"));
        Assert.Equal(0, Seen("disabled save_me_btn"));
        Do("wait 0.7");
        Assert.Equal(1, Seen("disabled save_me_btn"));
        Assert.Equal(1, User_Data.Instance.highscore);

        // Two tiles beat the highscore of 1, so 2 is saved, and the match count rises to 2.
        Do("Ingame_gui.retry_game", "wait 2.5", "hit tile", "hit tile", "hit wall");
        Assert.Equal(2, PlayerPrefs.GetInt("highscore"));
        Assert.Equal(2, User_Data.Instance.matches_played);
    }

    [Fact]
    public void Save_me_video_revives_the_bird_in_godmode_without_projectiles()
    {
        Play();
        // The projectile kills the bird, and the rewarded video finishes at once, reviving it.
        Do("hit projectile", "Ingame_gui.save_me");
        Assert.Equal(1, Seen("ad rewardedVideo"));
        Assert.Equal(1, Seen("shown bird"));
        Assert.Equal(1, Seen("hidden gameover_menu"));
        Assert.False(GameManager.instance.game_over);
        Assert.True(GameManager.instance.player_invisible);
        Assert.Empty(GameObject.FindGameObjectsWithTag("projectile"));
    }

    [Fact]
    public void Pause_continues_and_helps_but_not_over_game_over()
    {
        Play();
        Do("Ingame_gui.pause_btn");
        Assert.True(GameManager.instance.game_paused);
        Assert.Equal(1, Seen("shown pause_menu"));
        Do("Ingame_gui.continue_game");
        Assert.False(GameManager.instance.game_paused);
        Assert.Equal(1, Seen("hidden pause_menu"));
        Do("Ingame_gui.show_screen help");
        Assert.Equal(1, Seen("shown help_screen"));

        // After game over, pause_btn neither pauses nor shows the pause menu a second time.
        Do("hit wall", "Ingame_gui.pause_btn");
        Assert.False(GameManager.instance.game_paused);
        Assert.Equal(1, Seen("shown pause_menu"));
    }

    [Fact]
    public void Every_4th_match_shows_an_interstitial_unless_ad_free_then_retry_or_switch_bird()
    {
        Play();
        // Four matches played make this retry show an interstitial and reset the count.
        User_Data.Instance.matches_played = 4;
        Do("Ingame_gui.retry_game", "wait 2.5");
        Assert.Equal(1, Seen("ad video"));
        Assert.Equal(0, User_Data.Instance.matches_played);
        Assert.Equal(2, Seen("scene game"));

        UnityPurchasing.pays = true;
        // The now-paid Offer1 makes the player ad-free. The next fourth-match retry still resets
        // the count, but no second ad is shown.
        Do("Ingame_gui.switch_bird", "wait 0.1", "Menu_script.Offer1", "Menu_script.Play_btn", "wait 2.5");
        Assert.Equal(2, Seen("scene menu"));
        User_Data.Instance.matches_played = 4;
        Do("Ingame_gui.retry_game");
        Assert.Equal(0, User_Data.Instance.matches_played);
        Assert.Equal(1, Seen("ad video"));
    }

    [Fact]
    public void Share_leaderboard_and_rate_reach_their_services()
    {
        PlayerPrefs.SetInt("highscore", 42);
        Menu();
        Do("Menu_script.share_btn", "Menu_script.leaderboard", "Menu_script.rate_btn");
        // The message is escaped into the URL, so its spaces appear as %20.
        Assert.Contains("open https://share.example/?text=My%20highscore%20is%2042", screen.ToString());
        Assert.Equal(1, Seen("leaderboard highscores: 42"));
        Assert.Equal(1, Seen("open https://store.example/app"));
    }
}

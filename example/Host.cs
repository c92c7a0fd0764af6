// Unity's part for the game in src/, on the engine stand-in: its scenes as code, in place of the scene
// files, and the player's taps and the physics' touches as commands. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    // The scripts that the scenes made, by class: a tap goes to the one still active.
    static Dictionary<string, MonoBehaviour> scripts = new Dictionary<string, MonoBehaviour>();

    /// <summary>
    /// Must run before Engine.Start, which looks each scene up in this table. Calling it again only
    /// replaces the same entries.
    /// </summary>
    public static void Register()
    {
        Engine.Register("start", Start);
        Engine.Register("menu", Menu);
        // The loading scene holds only a loading script aimed at the game after 2 seconds, which
        // is why the tests wait 2.5 s after Play.
        Engine.Register("Loading", () => Loader("game", 2f));
        Engine.Register("game", Game);
    }

    // "Class.method [argument]" taps a button wired to that method, "hit TAG" has the bird touch a new
    // object with that tag, "wait SECONDS" lets game time pass.
    public static void Run(string line)
    {
        string[] words = line.Split(' ');
        try
        {
            // A command with a missing second word throws IndexOutOfRangeException, and a number
            // float.Parse can't read throws FormatException. Both end in the "can't do" line.
            if (words[0] == "wait")
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "hit" && Player_script.Instance.gameObject.activeInHierarchy)
                Engine.Touch(Player_script.Instance, new GameObject(words[1]) { tag = words[1] }.AddComponent<Collider2D>());
            else
            {
                string[] call = words[0].Split('.');
                MonoBehaviour script = scripts[call[0]];
                // If the script's object is inactive or gone, or the name isn't a public method,
                // method stays null. Invoke then throws NullReferenceException and the tap is
                // refused.
                MethodInfo method = script.gameObject.activeInHierarchy ? script.GetType().GetMethod(call[1]) : null;
                // A method with parameters gets the second word as its one string argument; for
                // example, "Ingame_gui.show_screen help" passes "help".
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { words[1] });
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            Console.WriteLine("can't do: " + line);
        }
    }

    /// <summary>
    /// A later script of the same class replaces the earlier one, so once the menu is made again,
    /// taps reach the new Menu_script.
    /// </summary>
    static T Add<T>(GameObject o) where T : Component, new()
    {
        T c = o.AddComponent<T>();
        if (c is MonoBehaviour script)
            scripts[typeof(T).Name] = script;
        return c;
    }

    static T Make<T>(string name) where T : Component, new()
    {
        return Add<T>(new GameObject(name));
    }

    static GameObject Panel(string name)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    // Unity's scene 0, which no code loads by name.
    static void Start()
    {
        // All the managers share this one object. User_Data's Awake marks it DontDestroyOnLoad, so
        // every one of them outlives scene changes.
        GameObject managers = new GameObject("managers");
        Add<AudioSource>(managers);
        MusicManager music = Add<MusicManager>(managers);
        // Each AudioClip field gets a clip named after the field, and that name is printed when it
        // plays, for example "music menu_music".
        foreach (FieldInfo f in typeof(MusicManager).GetFields())
            if (f.FieldType == typeof(AudioClip))
                f.SetValue(music, new AudioClip { name = f.Name });

        // Set before the scene's Awake calls run, which come after this method returns.
        // User_Data's Awake then reads saved flags over three birds, only the first unlocked.
        Add<User_Data>(managers).birds_unlocked = new int[] { 1, 0, 0 };

        IAPManager iap = Add<IAPManager>(managers);
        iap.noads_item = "noads";
        iap.diamonds_item1 = "diamonds100";
        iap.diamond_item2 = "diamonds1000";
        iap.allbird_item = "allbirds";

        Brandings brandings = Add<Brandings>(managers);
        brandings.game_id = "1000000";
        brandings.store_url = "https://store.example/app";
        Add<ShareManager>(managers).share_url = "https://share.example/?text=";
        Add<SocialManager>(managers).leaderboard_id = "highscores";

        // The tests see the menu scene appear between 0.9 and 1.2 s in.
        Loader("menu", 1f);
    }

    static void Loader(string scene, float seconds)
    {
        Loading_script loading = Make<Loading_script>("loading");
        loading.scene_to_load = scene;
        loading.secs_to_load = seconds;
    }

    static void Menu()
    {
        Menu_script menu = Make<Menu_script>("menu");
        menu.diamonds_txt = Make<Text>("diamonds_txt");
        menu.highscore_txt = Make<Text>("highscore_txt");
        menu.price_txt = Make<Text>("price_txt");

        // Three slots each, matching User_Data's three birds. Bird i costs diamonds_to_unlock[i];
        // for example, 150 diamonds buy bird1 and leave 50.
        menu.birds = new GameObject[3];
        menu.birds_unlocked = new Sprite[3];
        menu.birds_locked = new Sprite[3];
        menu.right_wings = new SpriteRenderer[3];
        menu.left_wings = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            menu.birds[i] = Make<SpriteRenderer>("bird" + i).gameObject;
            menu.birds_unlocked[i] = new Sprite();
            menu.birds_locked[i] = new Sprite();
            menu.right_wings[i] = Make<SpriteRenderer>("right_wing" + i);
            menu.left_wings[i] = Make<SpriteRenderer>("left_wing" + i);
        }
        menu.wing_sprite_on = new Sprite();
        menu.wing_sprite_off = new Sprite();
        menu.diamonds_to_unlock = new int[] { 0, 100, 250 };

        menu.right_arrow = new GameObject("right_arrow");
        menu.left_arrow = new GameObject("left_arrow");
        menu.change_effect = Make<ParticleSystem>("change_effect");
        menu.lock_obj = new GameObject("lock");
        menu.play_btn = Make<Button>("play_btn");
        menu.shop_screen = Panel("shop_screen");
        menu.not_enough_screen = Panel("not_enough_screen");
    }

    static void Game()
    {
        GameManager game = Make<GameManager>("game_manager");
        game.tiles = new GameObject[26];
        for (int i = 0; i < game.tiles.Length; i++)
        {
            game.tiles[i] = Panel("tile" + i);
            game.tiles[i].tag = "tile";
        }
        game.tutorials = new GameObject[] { Panel("tutorial") };
        game.warning_sign = new GameObject("warning_sign");

        Ingame_gui gui = Make<Ingame_gui>("gui");
        gui.score_txt = Make<Text>("score_txt");
        gui.diamond_txt = Make<Text>("diamond_txt");
        gui.highscore_txt = Make<Text>("highscore_txt");
        gui.pause_menu = Panel("pause_menu");
        gui.gameover_menu = Panel("gameover_menu");
        gui.help_screen = Panel("help_screen");
        gui.save_me_btn = Make<Button>("save_me_btn");
        gui.timertxt = Make<Text>("timertxt");

        // The name "bird" is what the shown and hidden lines print. Its Awake sets the
        // Player_script.Instance that "hit" checks.
        Make<Player_script>("bird");
    }
}

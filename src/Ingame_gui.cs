/*
 * Drives the in-game HUD and overlay panels: it shows one of the pause, game-over or help panels
 * at a time, keeps its pause flag in step with GameManager, and counts down the window in which
 * the save-me button can revive the player. Retry and bird switching load other scenes and show an
 * interstitial every fourth match, and Update refreshes the score, diamond and high-score texts
 * every frame.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class Ingame_gui : MonoBehaviour
{
    public static Ingame_gui instance;

    public Text score_txt;
    public Text diamond_txt;
    public Text highscore_txt;

    public GameObject pause_menu;
    public GameObject gameover_menu; 
    public GameObject help_screen;

    public float time_delay;
    public Button save_me_btn;
    public Text timertxt;

    bool gamepaused;
    bool gameover;

    public bool testing;

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        
    }

    public void show_screen(string scr)
    {
        if (scr == "pause")
        {
            pause_menu.SetActive(true);
            gameover_menu.SetActive(false);
            help_screen.SetActive(false);
        }
        else if (scr == "gameover")
        {
            // Entering game over opens a 10-second revive window that Update counts down.
            gameover = true;
            time_delay = 10f;
            save_me_btn.interactable = true;
            gameover_menu.SetActive(true);
            pause_menu.SetActive(false);
            help_screen.SetActive(false);
        }
        else if (scr == "none")
        {
            gameover_menu.SetActive(false);
            pause_menu.SetActive(false);
            help_screen.SetActive(false);
        }
        else if(scr == "help")
        {
            help_screen.SetActive(true);
            gameover_menu.SetActive(false);
            pause_menu.SetActive(false);
        }
    }

    public void pause_btn()
    {
        MusicManager.Instance.play_sound("btn");

        // Pause toggling is ignored while the game-over panel is active.
        if (gameover_menu.activeInHierarchy)
            return;

        if(gamepaused)
        {
            gamepaused = false;
            GameManager.instance.game_paused = false;
            show_screen("none");
        }
        else
        {
            gamepaused = true;
            GameManager.instance.game_paused = true;
            show_screen("pause");
        }
    }

    public void continue_game()
    {
        pause_btn();
    }

    public void retry_game()
    {
        // Once four or more matches are counted, the counter resets and an interstitial shows
        // before the scene loads.
        if (User_Data.Instance.matches_played >= 4)
        {
            User_Data.Instance.matches_played = 0;
            Brandings.instance.show_inter();
        }

        MusicManager.Instance.play_sound("btn");
        SceneManager.LoadScene("Loading");
    }

    public void switch_bird()
    {
        if (User_Data.Instance.matches_played >= 4)
        {
            User_Data.Instance.matches_played = 0;
            Brandings.instance.show_inter();
        }

        MusicManager.Instance.play_sound("btn");
        SceneManager.LoadScene("menu");
    }

    public void share()
    {
        MusicManager.Instance.play_sound("btn");
        ShareManager.Instance.Share();
    }

    public void save_me()
    {
        MusicManager.Instance.play_sound("btn");

        // In testing mode the revive is granted at once instead of through the rewarded ad.
        if (testing)
            reward_revive();
        else
            Brandings.instance.show_reward();
    }

    public void reward_revive()
    {
        // Sets the flag that makes the next Start_game keep the stored score instead of starting
        // from zero.
        User_Data.Instance.use_temp_score = true;
        GameManager.instance.Revive_player();
        show_screen("none");
    }

    // Update is called once per frame
    void Update()
    {
        if (gameover)
        {
            if(time_delay <= 0f)
            {
                save_me_btn.interactable = false;
                timertxt.text = string.Empty;
            }
            else
            {
                time_delay -= Time.deltaTime;
                // The cast truncates, so 9.7 seconds left shows 9; at zero the button is disabled
                // and the text cleared.
                timertxt.text = string.Empty + (int)time_delay;
            }
        }

        diamond_txt.text = string.Empty + User_Data.Instance.diamonds;
        score_txt.text = string.Empty + GameManager.instance.current_score;
        highscore_txt.text = string.Empty + User_Data.Instance.highscore;
    }
}

/*
 * Keeps the player's progress on an object that survives scene loads. Awake loads the progress
 * from PlayerPrefs over the defaults the scene set, and each unlock writes all of it back. Unlock
 * flags are stored one key per bird, "bird" plus its index. save_progress leaves out
 * matches_played and the temp score fields.
 */
using UnityEngine;

public class User_Data : MonoBehaviour
{
    public static User_Data Instance;

    public int diamonds;
    public int highscore;
    public int bird_selected;
    public int[] birds_unlocked; // 1 = desbloqueado; su largo y valores iniciales vienen de la escena

    public int matches_played;
    public int temp_score;
    public bool use_temp_score;

    void Awake()
    {
        // birds_unlocked must already be set when this runs, since the loop reads its length and
        // its values.
        Instance = this;
        DontDestroyOnLoad(gameObject);

        diamonds = PlayerPrefs.GetInt("diamonds");
        highscore = PlayerPrefs.GetInt("highscore");
        bird_selected = PlayerPrefs.GetInt("bird_selected");
        for (int i = 0; i < birds_unlocked.Length; i++)
            birds_unlocked[i] = PlayerPrefs.GetInt("bird" + i, birds_unlocked[i]);
    }

    public void save_progress()
    {
        PlayerPrefs.SetInt("diamonds", diamonds);
        PlayerPrefs.SetInt("highscore", highscore);
        PlayerPrefs.SetInt("bird_selected", bird_selected);
        for (int i = 0; i < birds_unlocked.Length; i++)
            PlayerPrefs.SetInt("bird" + i, birds_unlocked[i]);
    }

    public void unlock_bird(int bird)
    {
        // An index outside birds_unlocked throws IndexOutOfRangeException before anything is
        // saved.
        birds_unlocked[bird] = 1;
        save_progress();
    }

    public void unlock_all_birds()
    {
        for (int i = 0; i < birds_unlocked.Length; i++)
            birds_unlocked[i] = 1;
        save_progress();
    }
}

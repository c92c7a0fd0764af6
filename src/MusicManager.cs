/*
 * Plays background music and sound effects through one AudioSource that survives scene loads;
 * callers pick a track or effect by string key, and unknown keys do nothing.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance;
    public AudioSource AS;
    public AudioClip menu_music;
    public AudioClip gameplay_music;
    public AudioClip press_btn;
    public AudioClip neg_btn;
    public AudioClip pos_btn;
    public AudioClip unlock_bird;
    public AudioClip start_boost;
    public AudioClip gain_diamond;
    public AudioClip lose_match;

    // Use this for initialization
    void Start()
    {
        // Kept across scene loads so the same source serves both the menu and gameplay scenes.
        DontDestroyOnLoad(gameObject);
        AS = GetComponent<AudioSource>();
        Instance = this;
    }

    public void start_music(string msc)
    {
        // A track always restarts from the beginning, even if the same clip was already playing,
        // since a playing source is stopped before the clip is set.
        switch (msc)
        {
            case "menu":

                if (!AS.isPlaying)
                {
                    AS.clip = menu_music;
                    AS.Play();
                }
                else
                {
                    AS.Stop();
                    AS.clip = menu_music;
                    AS.Play();
                }

                break;

            case "gameplay":

                if (!AS.isPlaying)
                {
                    AS.clip = gameplay_music;
                    AS.Play();
                }
                else
                {
                    AS.Stop();
                    AS.clip = gameplay_music;
                    AS.Play();
                }

                break;
        }
    }

    public void play_sound(string msc)
    {
        // PlayOneShot layers the effect over the current track on the same source without
        // replacing its clip.
        switch (msc)
        {
            case "btn":
                AS.PlayOneShot(press_btn);
                break;
            case "nbtn":
                AS.PlayOneShot(neg_btn);
                break;
            case "pbtn":
                AS.PlayOneShot(pos_btn);
                break;
            case "diamond":
                AS.PlayOneShot(gain_diamond);
                break;
            case "boost":
                AS.PlayOneShot(start_boost);
                break;
            case "lose":
                AS.PlayOneShot(lose_match);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Runs one gameplay session: it tracks score, pause and game-over flags, stacks obstacle tiles
 * upward, raises difficulty over time, drives a short wall-speed surge and times power-ups. Update
 * advances a timer whose whole seconds modulo 20 give d_lvl, and spawn_obstacle reads that value
 * to step difficulty_lvl, which picks the tile index range and whether a wall surge may start.
 * GameOver and Revive_player exchange the score with User_Data so a revived run can keep it.
 * Power-up flags exclude each other and are all cleared by the single end_power_up timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public float spawn_speed = 4f;
    public float spawning_delay = 7f;
    /// <summary>
    /// World Y of the next tile; each spawn places a tile here and then raises it by 15.6, so tiles
    /// land at 31.2, 46.8, 62.4 and so on.
    /// </summary>
    public float y_pos = 31.2f;
    public float falling_objects_speed = 2f; // velocidad inicial de los obstaculos

    public GameObject[] tiles;
    public GameObject[] powerups;

    public bool game_paused = false;
    public bool game_over = false;
    public int current_score = 0;

    float dt1 = 1.5f; // delay para el tutorial
    float dw = 8f; // delay para volver a un estado normal ( en las paredes )
    public float walls_speed = 0f;

    private float difficulty_timer; // incrementa el ritmo de la dificultad
    private float difficulty_lvl;

    /// <summary>
    /// Recomputed every frame, so it runs 0 to 19 and repeats every 20 seconds.
    /// </summary>
    int d_lvl;

    /// <summary>
    /// start_tutorial shows tutorials[tut_index] and then advances it, so tutorials needs an entry
    /// for every call.
    /// </summary>
    private int tut_index;
    public GameObject[] tutorials;
    public bool test_tutorial;
    bool moving_wall = false;

    // Powerup stuff
    public bool walls_not_active;// Indica que no puede chocar con las paredes
    public bool player_invisible; // Indica que player debe verse detectable
    public bool player_power; // Indica picos como monedas

    public GameObject warning_sign; // Parpadea cuando estan llendo los powerups

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // GetInt returns 0 for a key never written, so a fresh install gets the first tutorial;
        // the flag is then set so later runs skip it unless test_tutorial is on.
        if(PlayerPrefs.GetInt("first_play") == 0 || test_tutorial)
        {
            start_tutorial();
            PlayerPrefs.SetInt("first_play", 1);
        }

        MusicManager.Instance.start_music("gameplay");
        Start_game();

        warning_sign.SetActive(false);
    }

    void Start_game()
    {
        // After a revive, the score stored at game over carries into this run, and both the flag
        // and the stored value are reset so it is used once.
        if (User_Data.Instance.use_temp_score)
        {
            User_Data.Instance.use_temp_score = false;
            current_score = User_Data.Instance.temp_score;
            User_Data.Instance.temp_score = 0;
        }
        else
            current_score = 0;

        Brandings.instance.prepare_video();
    }

    public void start_tutorial() // Llama a un tutorial
    {
        game_paused = false;
        StartCoroutine(delay_tut(tut_index));
        tut_index++;
    }

    public void end_tutorial()
    {
        game_paused = false;
    }

    /// <summary>
    /// Waits dt1 seconds of frame time, then shows the panel and pauses play; end_tutorial releases
    /// the pause.
    /// </summary>
    IEnumerator delay_tut(int msg_num)
    {
        for (float i = 0f; i < dt1; i += Time.deltaTime)
            yield return null;

        tutorials[msg_num].SetActive(true);
        game_paused = true;
    }

    public void GameOver()
    {
        game_over = true;
        MusicManager.Instance.play_sound("lose");

        User_Data.Instance.matches_played++;
        User_Data.Instance.temp_score = current_score;
        if(current_score > User_Data.Instance.highscore)
        {
            User_Data.Instance.highscore = current_score;
            User_Data.Instance.save_progress();
            
        }
    }

    public void Revive_player()
    {
        game_over = false;

        GameObject[] projectiles = GameObject.FindGameObjectsWithTag("projectile");

        for (int i = 0; i < projectiles.Length; i++)
            Destroy(projectiles[i].gameObject);

        Player_script.Instance.Revive_player();
        // The flags are cleared first because start_power_up does nothing while any power-up is
        // active, which would skip the revive godmode.
        walls_not_active = player_invisible = player_power = false;
        start_power_up("godmode");
    }

    public void spawn_obstacle()
    {

        // Difficulty rises only on spawns made while d_lvl is 19, the last second of each cycle;
        // fall speed grows by 0.2 from 2 and stops growing once it reaches 3.
        if(d_lvl == 19)
        {
            difficulty_lvl++;
            Debug.Log("Difficulty increase");

            if (falling_objects_speed < 3f)
                falling_objects_speed += 0.2f; // cada 20 segundos el ritmo de la caida de los obstaculos aumenta
        }

        float rand = 0f;
        // Random.Range with int bounds excludes the upper bound, so this draws 0 to 25; every case
        // below replaces it.
        int r = Random.Range(0, 26);
        Debug.Log(difficulty_lvl);

        // Level 0 draws tiles 1 to 5, level 1 tiles 2 to 15, level 2 tiles 6 to 19, level 4 tiles
        // 5 to 25, and level 3 and above 8 to 25. From level 2 on, a draw of 5 from 0 to 5, one
        // chance in six per spawn, starts a wall surge.
        switch ((int)difficulty_lvl)
        {
            case 0:
                r = Random.Range(1, 6);
                break;

            case 1:
                r = Random.Range(2, 16);
                break;
            case 2:
                rand = Random.Range(0, 6);
                if (rand == 5)
                {
                    moving_wall = true;
                    StartCoroutine(wall_delay()); // cada cierto tiempo la pared cambiara su velocidad un momento
                }
                r = Random.Range(6, 20);

                break;

            case 3:
                rand = Random.Range(0, 6);
                if (rand == 5)
                {
                    moving_wall = true;
                    StartCoroutine(wall_delay()); // cada cierto tiempo la pared cambiara su velocidad un momento
                }
                r = Random.Range(8, 26);
                break;

            case 4:
                rand = Random.Range(0, 6);
                if (rand == 5)
                {
                    moving_wall = true;
                    StartCoroutine(wall_delay()); // cada cierto tiempo la pared cambiara su velocidad un momento
                }
                r = Random.Range(5, 26);
                break;

            default:
                rand = Random.Range(0, 6);
                if (rand == 5)
                {
                    moving_wall = true;
                    StartCoroutine(wall_delay()); // cada cierto tiempo la pared cambiara su velocidad un momento
                }
                r = Random.Range(8, 26);

                break;
        }

        // Caps the index so a tiles array shorter than the drawn range spawns its last tile
        // instead of indexing past the end.
        if (r >= tiles.Length)
            r = tiles.Length - 1;

        Vector3 our_pos = new Vector3(-9f, y_pos, 1.21f);

        GameObject new_object = Instantiate(tiles[r], our_pos, Quaternion.identity);
        new_object.SetActive(true);
        y_pos += 15.6f;
    }

    IEnumerator wall_delay()
    {
        for (float i = 0f; i < dw; i += Time.deltaTime)
            yield return null;

        moving_wall = false;
    }

    public void add_diamond()
    {
        User_Data.Instance.diamonds++;
        User_Data.Instance.save_progress();
    }

    /// <summary>
    /// Only one power-up runs at a time. An unrecognised mode sets no flag but still restarts the
    /// timer.
    /// </summary>
    public void start_power_up(string mode)
    {
        if (player_power || player_invisible || walls_not_active)
            return;

        if (mode == "godmode")
            player_invisible = true;
        else if (mode == "nowalls")
            walls_not_active = true;
        else if (mode == "power")
            player_power = true;

        // Stopping by name before restarting leaves a single end_power_up running and hides a
        // warning that may still be blinking.
        StopCoroutine("end_power_up");
        warning_sign.SetActive(false);
        StartCoroutine("end_power_up");
    }

    /// <summary>
    /// The effect lasts 10 seconds, then the warning blinks for 3 more, so all three flags clear 13
    /// seconds after the start.
    /// </summary>
    IEnumerator end_power_up()
    {
        for (float t = 0f; t < 10f; t += Time.deltaTime) // Dura 10 segundos en efecto el powerup
            yield return null;

        warning_sign.SetActive(true); // Comienza a verse la alarma y parpadear

        for (float t = 0f; t < 0.5f; t += Time.deltaTime) 
            yield return null;

        warning_sign.SetActive(false);

        for (float t = 0f; t < 0.5f; t += Time.deltaTime)
            yield return null;

        warning_sign.SetActive(true);

        for (float t = 0f; t < 0.5f; t += Time.deltaTime)
            yield return null;

        warning_sign.SetActive(false);

        for (float t = 0f; t < 0.5f; t += Time.deltaTime)
            yield return null;

        warning_sign.SetActive(true);

        for (float t = 0f; t < 1f; t += Time.deltaTime)
            yield return null;

        warning_sign.SetActive(false);

        walls_not_active = false;
        player_invisible = false;
        player_power = false;
    }

    // Update is called once per frame
    void Update()
    {
        difficulty_timer += Time.deltaTime;

        // The cast truncates before the modulo: 47.3 seconds gives 47, then 7.
        d_lvl = ((int)difficulty_timer % 20);

 
        // Speed moves by 0.05 per frame, not per second, up toward 0.5 during a surge and back to
        // 0 afterwards, so the ramp time depends on frame rate.
        if (moving_wall)
        {
            if (walls_speed < 0.5f)
                walls_speed += 0.05f;
        }
        else
        {
            if (walls_speed > 0f)
                walls_speed -= 0.05f;
            else
                walls_speed = 0f;
        }
    }
}

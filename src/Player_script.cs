/*
 * Decides what each touch does to the bird, going by the other object's tag, but only while the
 * game is neither over nor paused. Tiles score and spawn the next obstacle. Diamonds and power-ups
 * are collected and destroyed. Walls and projectiles end the game unless the matching power-up is
 * active. Dying hides the bird and shows the game-over screen, and Revive_player shows the bird
 * again.
 */
using UnityEngine;

public class Player_script : MonoBehaviour
{
    public static Player_script Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        GameManager gm = GameManager.instance;

        if (gm.game_over || gm.game_paused)
            return;

        // A tag with no case here falls through the switch and does nothing.
        switch (other.tag)
        {
            case "tile": // paso una baldosa
                gm.current_score++;
                gm.spawn_obstacle();
                break;

            case "diamond":
                take_diamond(other);
                break;

            case "godmode":
            case "nowalls":
            case "power":
                gm.start_power_up(other.tag);
                MusicManager.Instance.play_sound("boost");
                Destroy(other.gameObject);
                break;

            case "wall":
                if (!gm.walls_not_active)
                    die();
                break;

            case "projectile":
                if (gm.player_power)
                    take_diamond(other); // picos como monedas
                else if (!gm.player_invisible)
                    die();
                break;
        }
    }

    void take_diamond(Collider2D other)
    {
        GameManager.instance.add_diamond();
        MusicManager.Instance.play_sound("diamond");
        Destroy(other.gameObject);
    }

    void die()
    {
        GameManager.instance.GameOver();
        Ingame_gui.instance.show_screen("gameover");
        gameObject.SetActive(false);
    }

    public void Revive_player()
    {
        gameObject.SetActive(true);
    }
}

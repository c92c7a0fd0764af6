/*
 * Runs the bird-selection menu: arrow buttons cycle bird_selected through the birds array with
 * wraparound, and check_birds shows only that bird with its price, either in its normal look or
 * locked with Play disabled. This menu writes the selection to User_Data only for unlocked birds.
 * Diamonds buy locked birds here, shop offers hand off to IAPManager, and Update keeps the diamond
 * and high-score texts current.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class Menu_script : MonoBehaviour
{

    public Text diamonds_txt;
    public Text highscore_txt;
    public Text price_txt;

    /// <summary>
    /// Starts from the stored selection; birds, birds_unlocked, birds_locked, right_wings,
    /// left_wings and diamonds_to_unlock are indexed in parallel, so each needs at least
    /// birds.Length entries.
    /// </summary>
    public int bird_selected;
    public GameObject[] birds;
    public Sprite[] birds_unlocked;
    public Sprite[] birds_locked;

    public Sprite wing_sprite_on;
    public Sprite wing_sprite_off;
    public SpriteRenderer[] right_wings;
    public SpriteRenderer[] left_wings;

    public int[] diamonds_to_unlock;
    public GameObject right_arrow;
    public GameObject left_arrow;
    public ParticleSystem change_effect;

    public GameObject lock_obj;
    public Button play_btn;

    public GameObject shop_screen;
    public GameObject not_enough_screen;

    int current_price;

    // Use this for initialization
    void Start()
    {
        bird_selected = User_Data.Instance.bird_selected;
        MusicManager.Instance.start_music("menu");
        check_birds();
    }

    public void next_bird()
    {
        MusicManager.Instance.play_sound("btn");
        bird_selected++;
        // Wraps past the last bird back to 0; prev_bird wraps below 0 to the last.
        if(bird_selected >= birds.Length)
        {
            bird_selected = 0;
        }
        change_effect.Emit(100);
        check_birds();
    }

    public void prev_bird()
    {
        MusicManager.Instance.play_sound("btn");
        bird_selected--;
        if (bird_selected < 0)
        {
            bird_selected = birds.Length - 1;
        }
        change_effect.Emit(100);
        check_birds();
    }

    void check_birds()
    {
        // Cached for buy_bird, and shown even when the bird is already unlocked.
        current_price = diamonds_to_unlock[bird_selected];
        price_txt.text = string.Empty + current_price;

        for(int i = 0; i < birds.Length; i++)
        {
            if(bird_selected == i)
            {
                birds[i].SetActive(true);

                // A value of 1 in the save data marks the bird unlocked; any other value shows it
                // locked.
                if(User_Data.Instance.birds_unlocked[i] == 1)
                {
                    // Only unlocked birds become the saved choice, so leaving the menu on a locked
                    // bird keeps the last unlocked one.
                    User_Data.Instance.bird_selected = bird_selected;
                    hide_lock();
                    birds[i].GetComponent<SpriteRenderer>().sprite = birds_unlocked[i];
                    right_wings[i].sprite = wing_sprite_on;
                    left_wings[i].sprite = wing_sprite_on;
                }
                else
                {
                    show_lock();
                    birds[i].GetComponent<SpriteRenderer>().sprite = birds_locked[i];
                    right_wings[i].sprite = wing_sprite_off;
                    left_wings[i].sprite = wing_sprite_off;
                }
            }
            else
            {
                birds[i].SetActive(false);
            }
        }
    }

    void hide_lock()
    {
        lock_obj.SetActive(false);
        play_btn.interactable = true;
    }

    void show_lock()
    {
        lock_obj.SetActive(true);
        play_btn.interactable = false;
    }

    public void select_screen(string Scr)
    {
        // Unknown screen names leave both panels as they are.
        switch(Scr)
        {
            case "back":
                shop_screen.SetActive(false);
                not_enough_screen.SetActive(false);
                break;

            case "shop":
                shop_screen.SetActive(true);
                not_enough_screen.SetActive(false);
                break;

            case "not_enough":
                not_enough_screen.SetActive(true);
                shop_screen.SetActive(false);
                break;
        }
    }

    public void Play_btn()
    {
        MusicManager.Instance.play_sound("btn");
        SceneManager.LoadScene("Loading");
    }

    public void share_btn()
    {
        MusicManager.Instance.play_sound("btn");
        ShareManager.Instance.Share();
    }

    public void leaderboard()
    {
        MusicManager.Instance.play_sound("btn");
        SocialManager.Instance.ReportScore();
    }

    public void rate_btn()
    {
        MusicManager.Instance.play_sound("btn");
        Brandings.instance.call_rate();
    }

    public void buy_bird()
    {
        // Buying costs exactly current_price: with 120 diamonds and a price of 100, 20 remain. The
        // refresh then hides the lock and saves the selection.
        if (current_price <= User_Data.Instance.diamonds)
        {
            User_Data.Instance.diamonds -= current_price;
            User_Data.Instance.unlock_bird(bird_selected);
            check_birds();
            MusicManager.Instance.play_sound("pbtn");
            change_effect.Emit(100);
        }
        else
        {
            select_screen("not_enough");
            MusicManager.Instance.play_sound("nbtn");
        }
    }

    public void shop_btn()
    {
        MusicManager.Instance.play_sound("btn");
        select_screen("shop");
    }

    public void back_btn()
    {
        MusicManager.Instance.play_sound("btn");
        select_screen("back");
    }

    /// <summary>
    /// Offers only start a purchase; rewards arrive later through IAPManager's purchase callbacks.
    /// </summary>
    public void Offer1()
    {
        MusicManager.Instance.play_sound("btn");
        IAPManager.Instance.BuyNoAds();
    }

    public void Offer2()
    {
        MusicManager.Instance.play_sound("btn");
        IAPManager.Instance.Buy100diamonds();
    }

    public void Offer3()
    {
        MusicManager.Instance.play_sound("btn");
        IAPManager.Instance.Buy1000diamonds();
    }

    public void Offer4()
    {
        MusicManager.Instance.play_sound("btn");
        IAPManager.Instance.BuyPremium();
    }

    // Update is called once per frame
    void Update()
    {
        diamonds_txt.text = string.Empty + User_Data.Instance.diamonds;
        highscore_txt.text = string.Empty + User_Data.Instance.highscore;
    }
}

/*
 * Keeps the ad settings and the store page in a static instance set on Awake. show_inter returns
 * early for an ad-free player. show_reward revives the bird through Ingame_gui only when the video
 * plays to the end, and any other result does nothing. call_rate opens store_url.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Brandings : MonoBehaviour
{
    public static Brandings instance;
    public string game_id;
    public string store_url; // pagina del juego en la tienda, para calificarlo

    void Awake()
    {
        instance = this;
    }

    public void prepare_video()
    {
        Advertisement.Initialize(game_id);
    }

    public void show_inter()
    {
        if (IAPManager.Instance.IsAdFree)
            return;

        Advertisement.Show("video", new ShowOptions());
    }

    public void show_reward()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = reward_result;
        Advertisement.Show("rewardedVideo", options);
    }

    void reward_result(ShowResult result)
    {
        if (result == ShowResult.Finished)
            Ingame_gui.instance.reward_revive();
    }

    public void call_rate()
    {
        Application.OpenURL(store_url);
    }
}

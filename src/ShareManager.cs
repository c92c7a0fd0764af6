/*
 * Opens the share page with a highscore message, escaped by Uri.EscapeDataString and appended to
 * share_url; the instance is set on Awake.
 */
using UnityEngine;

public class ShareManager : MonoBehaviour
{
    public static ShareManager Instance;
    public string share_url; // el mensaje va escapado al final

    void Awake()
    {
        Instance = this;
    }

    public void Share()
    {
        string message = "My highscore is " + User_Data.Instance.highscore + "! Can you beat it?";
        Application.OpenURL(share_url + System.Uri.EscapeDataString(message));
    }
}

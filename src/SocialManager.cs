/*
 * Reports the saved highscore to the leaderboard and opens the leaderboard view only if the report
 * succeeds.
 */
using UnityEngine;

public class SocialManager : MonoBehaviour
{
    public static SocialManager Instance;
    public string leaderboard_id;

    void Awake()
    {
        Instance = this;
    }

    public void ReportScore()
    {
        Social.ReportScore(User_Data.Instance.highscore, leaderboard_id, (bool success) =>
        {
            if (success)
                Social.ShowLeaderboardUI();
        });
    }
}

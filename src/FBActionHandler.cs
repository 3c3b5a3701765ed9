using System.Collections.Generic;
using com.ralvetro.services.Analytics;
using FBIntegration;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's side of Facebook: settings FBManager reads, its logged events, and the fb bar's lists.
/// </summary>
public class FBActionHandler : MonoBehaviour
{
    public static FBActionHandler Instance;

    public string appLinkId;
    public string fbShareImageLink;
    public int giftAmount;
    public string giftId;

    public Text UIScores, UIFriends;

    void Awake()
    {
        Instance = (Instance == null) ? this : Instance;
    }

    public static void FireFBEvent(FB_EVENTS e)
    {
        if (e == FB_EVENTS.LOGIN_SUCCESS)
        {
            AnalyticsService.Report("Facebook_Logged_In");
        }

        Debug.Log("FB event " + e);
    }

    /// <summary>
    /// Scores are posted only for a logged-in player.
    /// </summary>
    public void SendScore(int score)
    {
        if (FBManager.Instance.IsLoggedIn)
        {
            FBManager.Instance.SendScore(score);
        }
    }

    public void ShareScoreOnFB(int score)
    {
        FBManager.Instance.ShareScoreOnFB((bool success) => { }, score);
    }

    /// <summary>
    /// One line a score: the player's name, then the score.
    /// </summary>
    public void LoadScorePanel()
    {
        string lines = string.Empty;
        foreach (object entry in FBManager.Instance.scoresList)
        {
            Dictionary<string, object> score = (Dictionary<string, object>)entry;
            Dictionary<string, object> user = (Dictionary<string, object>)score["user"];
            lines += user["name"] + " " + score["score"] + "\n";
        }
        UIScores.text = lines;
    }

    public void LoadFriends()
    {
        string lines = string.Empty;
        foreach (object entry in FBManager.Instance.friendList)
        {
            lines += ((Dictionary<string, object>)entry)["name"] + "\n";
        }
        UIFriends.text = lines;
    }
}

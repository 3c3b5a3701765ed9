// Service rules: analytics score buckets and once-per-install events, push expertise tags,
// Facebook scores and failures, Play Games sign-in and leaderboard, and the more menu's timing.
using System.Reflection;
using com.ralvetro.services.Analytics;
using com.ralvetro.services.PushNotificationService;
using Soomla.Store;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Checks the rules of the service wrappers through their logged lines. These cover analytics score
/// ranges and once-per-install events, push tags taken from the scene's thresholds, Facebook score
/// posts and failure events, Play Games sign-in and leaderboard, and the more menu ignoring a close
/// while it opens. The tests call the static and singleton services directly or press and click
/// through GameTest, and they compare the prefixed lines found in Printed.
/// </summary>
public class ServiceRulesTests : GameTest
{
    int Count(string line)
    {
        // Counts matches by how much Replace shortens the log. For example, two copies of a
        // 10-character line remove 20 characters, and 20 / 10 = 2.
        return (Printed.Length - Printed.Replace(line, "").Length) / line.Length;
    }

    [Fact]
    public void ScoreRangesRoundUpToTheNextTenAndScoresFrom2000AreLumped()
    {
        // 37 goes up to 40, and 40 moves up to 50. 0 reports score_10 and 1999 reports score_2000.
        // 2000 and 5000 report only the threshold event.
        foreach (int score in new[] { 37, 40, 0, 1999, 2000, 5000 })
        {
            AnalyticsService.ReportScore(score);
        }

        // Carriage returns are removed so that lines ending in CRLF compare equal.
        string[] lines = Printed.Trim().Replace("\r", "").Split('\n');
        Assert.Equal(new[]
        {
            "analytics: Score_Ranges range=score_40", "analytics: Score_Ranges range=score_50",
            "analytics: Score_Ranges range=score_10", "analytics: Score_Ranges range=score_2000",
            "analytics: Score_Above_Threshold", "analytics: Score_Above_Threshold"
        }, lines);
    }

    [Fact]
    public void FacebookLogInAndAdRemovalAreReportedOncePerInstall()
    {
        Load("GamePlay");
        // Makes the market complete the purchase.
        SoomlaStore.marketPays = true;
        Run("press FBManager.LogInFB", "press FBManager.LogInFB", "press Buttons.RemoveAd");
        Load("GamePlay");
        // Refunded, so the market sells it again.
        StoreInventory.TakeItem(".removead", 1);
        // Every login logs LOGIN_SUCCESS (three in all), but each analytics event is sent once,
        // even across a reload and a repurchase.
        Run("press FBManager.LogInFB", "press Buttons.RemoveAd");

        Assert.Equal(1, IStore.GetBalance(".removead"));
        Assert.Equal(new[] { "LOGIN_SUCCESS", "LOGIN_SUCCESS", "LOGIN_SUCCESS" }, Lines("FB event "));
        Assert.Equal(1, Count("analytics: Facebook_Logged_In"));
        Assert.Equal(1, Count("analytics: Ad_Remove_Purchased"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NewBestScoresTagThePlayerByTheScenesThresholds()
    {
        // Set so that the first of the four bests also sends a tag.
        PlayerPrefs.SetInt("KeySkipFirstBest", 1);
        Load("GamePlay");
        // The thresholds are read from the loaded scene's handler, so the expected tags follow
        // whatever values the scene holds.
        int average = Threshold("averageScoreThreshold"), expert = Threshold("expertScoreThreshold");
        // Each score is saved as a new best and the scene reloaded. Below average gives beginner,
        // and both thresholds count as reached when the score equals them.
        foreach (int score in new[] { average - 1, average, expert - 1, expert })
        {
            Stats.UpdateStats(score, 0, 10f);
            Load("GamePlay");
        }
        Assert.Equal(new[] { "playerType=beginner", "playerType=average", "playerType=average", "playerType=expert" },
            Lines("push tag: "));
        // Every tag after the first deletes the previous playerType tag, so three deletions.
        Assert.Equal(3, Lines("push tag deleted: playerType").Length);
    }

    static int Threshold(string name)
    {
        // Reads private instance fields by reflection, so renaming a field makes GetField return
        // null and this call throw.
        return (int)typeof(PushNotificationHandler).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(PushNotificationHandler.Instance);
    }

    [Fact]
    public void Replace100SwapsTheFirstPlaceholderAndStopsAtTheEnd()
    {
        FBManager fb = FBManager.Instance;
        // Replaces the given number of characters from the start index. When the text ends before
        // that ("ab10"), everything from the index onward is replaced.
        Assert.Equal("ab250c", fb.Replace100("ab100c", 2, 3, "250"));
        Assert.Equal("ab7", fb.Replace100("ab10", 2, 3, "7"));
        Assert.Equal("2000 pts", fb.Replace100("100 pts", 0, 3, "2000"));
    }

    [Fact]
    public void FacebookPostsOnlyAScoreHigherThanTheOneKept()
    {
        Load("GamePlay");
        Run("press FBManager.LogInFB");
        // 5 is posted. The repeated 5 and the lower 3 fail, and 6 is posted.
        foreach (int score in new[] { 5, 5, 3, 6 })
        {
            FBActionHandler.Instance.SendScore(score);
        }

        Assert.Equal(new[] { "5", "6" }, Lines("facebook: score "));
        Assert.Equal(new[] { "SUCCESS", "FAILED", "FAILED", "SUCCESS" }, Lines("FB event SCORE_SEND_"));
    }

    [Fact]
    public void ScoreSentWhileLoggedOutFiresItsFailureEvent()
    {
        Load("GamePlay");
        // The game over's call posts nothing for a logged-out player; a direct post fails.
        FBActionHandler.Instance.SendScore(50);
        // A logged-out SendScore through the handler posts nothing and fires no event.
        Assert.DoesNotContain("FB event", Printed);
        Run("press FBManager.SendScore 50");
        Assert.Equal(new[] { "SCORE_SEND_FAILED" }, Lines("FB event "));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RefusedSignInIsSavedAndTriedAgainAtTheNextStart()
    {
        // A refused sign-in saves 0. The -1 default tells that apart from never having saved
        // anything.
        Social.refuseSignIn = true;
        Load("GamePlay");
        Assert.False(Social.localUser.authenticated);
        Assert.Equal(0, PlayerPrefs.GetInt(SocialService.PLAYER_SIGNED_IN, -1));

        // The next start: the services' object is made anew with the saved prefs.
        Social.refuseSignIn = false;
        // The services' object survives Load, so it is destroyed to run its start-up sign-in
        // again.
        Object.Destroy(DontDestroy.instance.gameObject);
        Load("GamePlay");
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(1, PlayerPrefs.GetInt(SocialService.PLAYER_SIGNED_IN));
    }

    [Fact]
    public void LeaderboardWhenSignedOutSignsInAndReportsTheBestBeforeItOpens()
    {
        // A saved sign-in is not tried again at start, so the player starts signed out.
        PlayerPrefs.SetInt(SocialService.PLAYER_SIGNED_IN, 1);
        Stats.UpdateStats(42, 0, 10f);
        Load("GamePlay");
        Assert.False(Social.localUser.authenticated);

        // The click signs in first and then reports the saved best of 42.
        Run("click Leaderboard");
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("leaderboard: " + SocialService.LeaderboardID + "=42", Printed);
        Assert.Equal(1, PlayerPrefs.GetInt(SocialService.PLAYER_SIGNED_IN));
    }

    [Fact]
    public void MoreMenuDropsACloseWhileItOpens()
    {
        Load("GamePlay");
        // The Close clicked while the menu opens is ignored, so the menu ends up open.
        Run("click More", "click Close", "wait 1");
        Assert.True(MoreMenu.isOpen);
        Assert.Contains("MoreHolder", State);

        // Once the menu is open, Close shuts it.
        Run("click Close", "wait 1");
        Assert.False(MoreMenu.isOpen);
        Assert.DoesNotContain("MoreHolder", State);
    }
}

// After-run rules: AdExpert's ad and revival decisions, GameOver's order, RateApp's threshold.
using System.Text.RegularExpressions;
using com.ralvetro.services.PushNotificationService;
using UnityApp.Ads;
using UnityEngine;
using Xunit;

public class AfterRunRulesTests : GameTest
{
    /// <summary>
    /// These are substrings looked for in the printed log and in State: the interstitial's log
    /// line, and the pop-ups titled RESUME and RATE US, matched up to the bar that ends a title.
    /// </summary>
    const string Interstitial = "ad: interstitial", Revival = "[RESUME|", RateUs = "[RATE US|";

    // A run from the menu: no tap, so the player idles on the first platform while play time counts.
    static void Play(int seconds)
    {
        // The run goes on until End is called, so Play(29) adds 29 s of counted play time.
        Run("click Play", "wait " + seconds);
    }

    // The run ends (as Player does after the death jump) with this score; then 1 s of the next scene.
    static void End(int score)
    {
        // The static score is set directly, so GameOver judges this number without any platform
        // being played.
        ScoreManager.score = score;
        GameManager.instance.GameOver();
        Run("wait 1");
        // This is checked after every run end, so an exception thrown by any after-run step fails
        // the test at the run that caused it.
        Assert.Empty(Engine.Exceptions);
    }

    static bool ReviveShows
    {
        // The match is on the whole word, so the periodic revival's Revive entry counts but a
        // longer word containing it would not.
        get { return Regex.IsMatch(State, @"\bRevive\b"); }
    }

    int Count(string text)
    {
        // Escape makes the text literal; the result is the number of non-overlapping matches in
        // everything printed so far.
        return Regex.Matches(Printed, Regex.Escape(text)).Count;
    }

    static void SetGamesPlayed(int games)
    {
        // Stats.UpdateStats runs first; then the games-played value under the Default key is
        // overwritten, so the count is exactly games.
        Stats.UpdateStats(0, 0, 0);
        PlayerPrefs.SetInt(Stats.GetKey("Default", Stats.GamePlayed), games);
    }

    [Fact]
    public void FirstAdWaitsFor70SecondsOfPlayNotCountingTutorialOrPause()
    {
        Load("GamePlay");
        // The tutorial takes 7 s and the pause 4 s, so counted play is 60 + 8 = 68 s, under 70.
        // The whole 79 s would pass 70, so no ad and no keyFirstAd show that both were left out.
        Run("click Play", "wait 6", "click TutorialOk", "wait 1");
        Play(60);
        Run("press GameManager.Pause", "wait 4", "click Popup2", "wait 8");
        End(10);
        Assert.False(PlayerPrefs.HasKey("keyFirstAd"));
        Assert.Equal(0, Count("ad: "));
    }

    [Fact]
    public void InterstitialNeedsThreeGamesAndThirtySecondsSinceTheLastOne()
    {
        // keyFirstAd marks the first ad as served and keyFirstTimeTutorial skips the tutorial, so
        // only the interstitial's own rule applies.
        PlayerPrefs.SetInt("keyFirstAd", 1);
        PlayerPrefs.SetInt("keyFirstTimeTutorial", 1);
        Load("GamePlay");
        // Three games over 29 s meet the game count but fall 1 s short. Two more seconds and a
        // fourth game give 31 s and the ad.
        Play(29);
        End(10);
        End(10);
        End(10);
        Assert.Equal(0, Count(Interstitial));
        Play(2);
        End(10);
        Assert.Equal(1, Count(Interstitial));

        // Both counters restart with the ad.
        Play(31);
        // 31 s is already met, so these runs show that the game count restarted with the ad: only
        // the third game after it brings the next one.
        End(10);
        End(10);
        Assert.Equal(1, Count(Interstitial));
        End(10);
        Assert.Equal(2, Count(Interstitial));
    }

    [Fact]
    public void RemovedAdsSkipEveryOfferAndAd()
    {
        PlayerPrefs.SetInt("keyFirstAd", 1);
        PlayerPrefs.SetInt(".removead", 1);
        Load("GamePlay");
        // A score of 60 earns a revival in the other tests, so popup=none and no Revive show that
        // the purchase blocks both.
        End(60);
        Assert.Contains("popup=none", State);
        Assert.False(ReviveShows);
        Assert.Equal(0, Count("ad: "));
    }

    [Fact]
    public void ExpertRevivalNeedsFiftyEightyPercentOfBestAndAVideo()
    {
        PlayerPrefs.SetInt("keyFirstAd", 1);
        Load("GamePlay");
        // 49 is under the fifty the expert revival needs.
        End(49);
        Assert.DoesNotContain(Revival, State);
        Assert.True(ReviveShows); // the periodic revival instead (30 or more, video loaded)

        // Recording a 62 run makes the best 62, and 50 is 80.6 % of it, so the expert revival
        // shows. With 63, 50 is 79.4 %, below 80 %, so it does not.
        Stats.UpdateStats(62, 0, 0);
        End(50);
        Assert.Contains(Revival, State);

        Stats.UpdateStats(63, 0, 0);
        End(50);
        Assert.DoesNotContain(Revival, State);

        // Without a loaded video neither revival is offered, even at 60.
        AdManager.videoLoaded = false;
        End(60);
        Assert.DoesNotContain(Revival, State);
        Assert.False(ReviveShows);
    }

    [Fact]
    public void RunAfterARevivalSkipsEveryAdOnce()
    {
        PlayerPrefs.SetInt("keyFirstAd", 1);
        Load("GamePlay");
        End(60);
        // Popup0 is RESUME on the revival pop-up, so the run continues as a revival.
        Run("click Popup0", "wait 1");
        // The first run after a revival shows no pop-up and no Revive. The next run, at the same
        // score, gets the expert revival again.
        End(70);
        Assert.Contains("popup=none", State);
        Assert.False(ReviveShows);
        End(70);
        Assert.Contains(Revival, State);

        // Revived again, a run ending with a gift pending uses up the skip instead.
        Run("click Popup0", "wait 1");
        // A pending gift at the end of the first run after this revival uses up the skip, so the
        // very next run already offers the revival.
        PushNotificationHandler.isPushNotificationPending = true;
        End(80);
        End(80);
        Assert.Contains(Revival, State);
    }

    [Fact]
    public void PendingGiftTurnsAnExpertRevivalIntoAPeriodicOneOnlyWhenOneWouldBeOffered()
    {
        Load("GamePlay");
        PushNotificationHandler.isPushNotificationPending = true;
        End(60);
        // keyFirstAd is unset here, so no revival of any kind is offered, gift or not.
        Assert.False(ReviveShows); // first ad not served yet

        PlayerPrefs.SetInt("keyFirstAd", 1);
        PlayerPrefs.SetInt(".removead", 1);
        PushNotificationHandler.isPushNotificationPending = true;
        End(60);
        Assert.False(ReviveShows);

        PlayerPrefs.SetInt(".removead", 0);
        AdManager.videoLoaded = false;
        PushNotificationHandler.isPushNotificationPending = true;
        End(60);
        Assert.False(ReviveShows);

        AdManager.videoLoaded = true;
        Stats.UpdateStats(100, 0, 0);
        PushNotificationHandler.isPushNotificationPending = true;
        // With best 100, 79 is below 80 % and 80 reaches it. Only at 80 does the gift turn the
        // expert revival into Revive with no pop-up.
        End(79);
        Assert.False(ReviveShows);
        PushNotificationHandler.isPushNotificationPending = true;
        End(80);
        Assert.True(ReviveShows);
        Assert.Contains("popup=none", State);
    }

    [Fact]
    public void GameOverServesAGiftThenTheGreatScoreThenRatingThenAds()
    {
        PlayerPrefs.SetInt("keyFirstAd", 1);
        SetGamesPlayed(29); // each run below is the 30th or later: rating is due
        Load("GamePlay");
        PushNotificationHandler.isPushNotificationPending = true;
        // On the first run the gift takes the turn: no great-score key is written, and the
        // periodic Revive still shows.
        End(120);
        Assert.False(PlayerPrefs.HasKey("keyGreatScore"));
        Assert.True(ReviveShows);

        // The second run brings the great score's SHARE pop-up, and the third brings the rating,
        // with Revive beside it.
        End(120);
        Assert.Contains("popup=[SHARE|", State);

        End(120);
        Assert.Contains(RateUs, State);
        Assert.True(ReviveShows);

        // Popup1 is NO on the rating pop-up; after it, the revival pop-up comes back as usual.
        Run("click Popup1", "wait 1");
        End(120);
        Assert.Contains(Revival, State);
    }

    [Fact]
    public void RatingAsksFromThirtyGamesButNotOnTheAppsFirstLoad()
    {
        // The first load with 30 games shows nothing, and so does a later load with 29. A further
        // load with 30 asks for a rating.
        SetGamesPlayed(30);
        Load("GamePlay");
        Assert.Contains("popup=none", State);
        SetGamesPlayed(29);
        Load("GamePlay");
        Assert.Contains("popup=none", State);

        SetGamesPlayed(30);
        Load("GamePlay");
        Assert.Contains(RateUs, State);
    }
}

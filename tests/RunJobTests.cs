// RunJobs: the jobs of the start, driven through the example's commands: menu, tutorial, runs, items, death, game over, ads.
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game scene through GameTest's commands (Load, Run, Frames) and checks the outcome in
/// the State snapshot, the Printed log and the static singletons. Each test sets prefs, stats or
/// Difficulty fields before loading, because the scene reads them when it loads. Play and Hops put
/// a run into a known state. Play marks the tutorial as seen, so the Play button starts a run. Hops
/// times its taps so the player lands on each platform in turn, which makes scores, sounds and
/// velocities predictable.
/// </summary>
public class RunJobTests : GameTest
{
    /// <summary>
    /// Prefs key set to 1 by Play. The tutorial test leaves it unset, so its first Play goes into
    /// the tutorial instead of a run.
    /// </summary>
    const string Tutored = "keyFirstTimeTutorial";

    /// <summary>
    /// Looked up on every access rather than cached, so it always refers to the Player.instance
    /// made by the latest Load.
    /// </summary>
    static Rigidbody2D Body
    {
        get { return Player.instance.GetComponent<Rigidbody2D>(); }
    }

    // Loads the menu past the tutorial and starts a run; the player idles until the first tap.
    static void Play()
    {
        // Set before Load so the loaded menu already sees the tutorial as done.
        PlayerPrefs.SetInt(Tutored, 1);
        Load("GamePlay");
        // The first wait lets the menu panels finish scaling in, which the menu test shows takes
        // well under 120 frames. The second wait lets the run begin.
        Run("wait 1", "click Play", "wait 0.6");
    }

    // n taps, each dropping the player onto the next platform (near its centre with this timing).
    static void Hops(int n)
    {
        for (int i = 0; i < n; i++)
        {
            // The 0.583 s wait after each tap is the timing the scoring tests rely on: three hops
            // give exactly 5 points.
            Run("tap", "wait 0.583");
        }
    }

    // How many times a line was printed.
    int Count(string line)
    {
        // Splitting gives one more piece than there are matches, so "aXbX" split on "X" gives 3
        // pieces, which means 2 prints.
        return Printed.Split(line).Length - 1;
    }

    [Fact]
    public void MenuIdlesThePlayerScalesInThePanelsAndShowsLastAndBestScores()
    {
        // Two runs are recorded, 12 then 7, so BEST shows the higher score and SCORE shows the
        // later one.
        Stats.UpdateStats(12, 0, 10);
        Stats.UpdateStats(7, 0, 10);
        Load("GamePlay");
        RectTransform menu = UIManager.instance.rectTransforms[1];
        // Read right after the load, while the panel is still scaling in from below half size.
        Assert.True(menu.localScale.x < 0.5f);
        float low = 99, high = -99;
        // Tracks the lowest and highest y over 120 frames to show the idle bounce, while x stays
        // at 0.
        for (int i = 0; i < 120; i++)
        {
            Frames(1);
            low = Math.Min(low, Player.instance.transform.position.y);
            high = Math.Max(high, Player.instance.transform.position.y);
        }
        Assert.True(high - low > 3f, "bounces 3.5 high");
        Assert.Equal(0f, Player.instance.transform.position.x);
        Assert.Equal(Vector3.one, menu.localScale);
        Assert.Contains("run=menu score=0", State);
        // The idle bounce moves the player without playing the jump sound.
        Assert.DoesNotContain("sound: jump", Printed);
        Assert.Equal("BEST 12", UIManager.instance.UIBestScore.text);
        Assert.Equal("SCORE 7", UIManager.instance.UIScore.text);
    }

    [Fact]
    public void FirstPlayRunsTheTutorialWhoseMarkerWaitsForATapThenLaterPlaysStartARun()
    {
        // The tutorial key is not set, so this Play starts the tutorial.
        Load("GamePlay");
        Run("wait 1", "click Play", "wait 1.5");
        Assert.Contains("run=tutorial", State);
        Assert.Contains("TutorialOk,TutorialHand,TutorialBar", State);
        // At a tutorial marker the body is kinematic, so the player is frozen until a tap.
        Assert.True(Body.isKinematic);
        float x = Player.instance.transform.position.x;
        // The tap hands the player back to physics and hides the hand. After 0.5 s the player is
        // frozen again at the next marker, more than 4 units further on.
        Run("tap", "wait 0.1");
        Assert.False(Body.isKinematic);
        Assert.DoesNotContain("TutorialHand", State);
        Run("wait 0.5");
        Assert.True(Body.isKinematic);
        Assert.True(Player.instance.transform.position.x > x + 4f, "frozen at the next marker");
        Assert.Contains("TutorialHand", State);
        // Tutorial hops add nothing to the score.
        Assert.Equal(0, ScoreManager.score);
        Run("click TutorialOk", "wait 1");
        Assert.Contains("run=menu", State);
        Assert.Contains("Title,Menu,Play", State);
        // After TutorialOk brings back the menu, Play starts a real run, and the run start is
        // logged to analytics.
        Run("click Play", "wait 0.6");
        Assert.Contains("run=play", State);
        Assert.Contains("analytics: Played_With_Character_", Printed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TapsScoreEachLandingPlusOneNearTheCentreAndRecyclePlatforms()
    {
        Play();
        Hops(3);
        // Three landings give 3, and two of them also earn the near-centre bonus (two plusOne
        // sounds), so 3 + 2 = 5.
        Assert.Equal(5, ScoreManager.score);
        Assert.Equal(2, Count("sound: plusOne"));
        Transform pool = PlatformManager.instance.transform;
        Assert.True(pool.childCount <= 7, "six platforms and a spare, reused");
        float far = 0;
        for (int i = 0; i < pool.childCount; i++)
        {
            // Inactive pooled platforms count as 0, so only shown ones can set the farthest x.
            far = Math.Max(far, pool.GetChild(i).gameObject.activeSelf ? pool.GetChild(i).position.x : 0);
        }
        Assert.True(far > Player.instance.transform.position.x + 19f, "four platforms ahead");
        // The same 1.0105 divisor appears with the spring's 15 and the death jump's 7, so only the
        // numerator tells the jumps apart.
        Assert.Equal(8f / 1.0105f, Body.velocity.x, 2);
        // Play is hidden during a run, so the click is logged as an error instead of restarting,
        // and the score is kept.
        Run("click Play");
        Assert.Contains("error: click: no shown object Play", Printed);
        Assert.Equal(5, ScoreManager.score);
    }

    [Fact]
    public void CandyGivesAStarAndOneVc()
    {
        // With candy at 100 and powerupScore at 0, each of the three hops collects one candy: 3
        // stars, 3 vc and 3 sounds. The score stays 5, because candy adds no points.
        Difficulty.candyPercentage = 100;
        Difficulty.powerupScore = 0;
        Play();
        Hops(3);
        Assert.Equal(3, ScoreManager.star);
        Assert.Equal(3, IStore.GetBalance("vc"));
        Assert.Equal(3, Count("sound: RubyGet"));
        Assert.Equal(5, ScoreManager.score);
    }

    [Fact]
    public void SpringGivesTwoSlowsTimeUntilTheNextPlatformAndJumpsLong()
    {
        // -1 keeps candy out, so the score counts only landings, centre bonuses and the spring.
        Difficulty.candyPercentage = -1;
        Difficulty.powerupScore = 0;
        Play();
        Hops(1);
        // After the first hop (the pool's spare is made then): the next platform placed gets a spring.
        Run("press Difficulty.IncreaseNextSpringScore -40");
        Hops(6);
        Assert.Equal(13, ScoreManager.score);
        Hops(1);
        Assert.Equal(17, ScoreManager.score); // +2 spring, +1 landing, +1 centre
        Assert.Equal(1, Count("sound: LongJump"));
        // The spring landing slows time to 0.6, and it stays slowed for the following 0.2 s. Only
        // the next tap and landing bring it back to 1 and the normal speed of 8.
        Assert.Equal(0.6f, Time.timeScale);
        Assert.Equal(15f / 1.0105f, Body.velocity.x, 2);
        Run("wait 0.2");
        Assert.Equal(0.6f, Time.timeScale);
        Run("tap", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(8f / 1.0105f, Body.velocity.x, 2);
        // The landing after the spring adds just 1 point at this timing, with no centre bonus.
        Assert.Equal(18, ScoreManager.score);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RockEndsTheRunWithTheDeathJumpAndGameOverComesAfterOnePointTwoSeconds()
    {
        Play();
        Hops(1);
        // Works like the spring press: the next platform placed gets a rock.
        Run("press Difficulty.IncreaseNextRockScore -40");
        Hops(5);
        Run("tap", "wait 0.4", "tap"); // an early tap, short of the rock's platform
        // Waits at most 60 frames for game over, so a missed hit ends in failed assertions instead
        // of an endless loop.
        for (int i = 0; i < 60 && !GlobalData.isInGameOver; i++)
        {
            Frames(1);
        }
        // The player is stopped by the rock, not by falling to the ground.
        Assert.True(Player.instance.transform.position.y > -8f, "stopped by the rock above the ground");
        Assert.Equal(7f / 1.0105f, Body.velocity.x, 3); // the death jump
        Assert.Equal(7f / 1.0105f, Body.velocity.y, 3);
        // A negative angular velocity means the death jump spins the body clockwise.
        Assert.True(Body.angularVelocity < 0);
        Assert.Contains("sound: GameOver", Printed);
        // At 1.1 s the over state shows score 13, but the saved stats are still empty. By 1.3 s
        // they hold last=13, best=13 and games=1, so the stats are saved in between.
        Run("wait 1.1");
        Assert.Contains("run=over score=13 stars=0 last=0 best=0 games=0", State);
        Run("wait 0.2");
        Assert.Contains("last=13 best=13 games=1", State);
    }

    [Fact]
    public void GameOverSavesStatsReportsTheScoreAndReloadsToTheMenu()
    {
        // An earlier best of 9, so this run makes games=2 and the best stays 9.
        Stats.UpdateStats(9, 0, 10); // an earlier best
        Play();
        // Logging in first lets the game over post the score to Facebook.
        FBManager.Instance.LogInFB();
        Hops(3);
        // With no further tap the run ends, and 3 s covers the game over and the reload to the
        // menu.
        Run("wait 3");
        Assert.Contains("last=5 best=9 games=2", State);
        // A score of 5 falls in the score_10 range.
        Assert.Contains("analytics: Score_Ranges range=score_10", Printed);
        // The leaderboard gets this run's 5, even though the saved best is 9.
        Assert.Equal(5L, Social.BestScore(LeaderboardService.LEADERBOARD_ID));
        Assert.Contains("facebook: score 5", Printed);
        Assert.Contains("shows=[Title,Menu,Play", State);
        Assert.Equal("SCORE 5", UIManager.instance.UIScore.text);
        Assert.Equal("BEST 9", UIManager.instance.UIBestScore.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANewBestAfterTheFirstIsCelebratedOncePerScore()
    {
        // The first best saved (4) is not celebrated when the scene loads.
        Stats.UpdateStats(4, 0, 10);
        Load("GamePlay");
        Assert.DoesNotContain("sound: HighScore", Printed);
        // A score of 6 beats 4, so the next load plays the HighScore sound once and shows the
        // badge.
        Stats.UpdateStats(6, 0, 10);
        Load("GamePlay");
        Run("wait 0.5");
        Assert.Equal(1, Count("sound: HighScore"));
        Assert.Contains("BestBadge", State);
        Assert.True(Object.FindObjectOfType<BestScoreManager>().bestScoreText.activeSelf);
        // Reloading without a new best brings no second sound and no badge.
        Load("GamePlay");
        Run("wait 0.5");
        Assert.Equal(1, Count("sound: HighScore"));
        Assert.DoesNotContain("BestBadge", State);
    }

    [Fact]
    public void FirstScoreOfAHundredOffersAShareThatPostsThroughFacebook()
    {
        Play();
        Hops(1);
        // Set directly so the run ends with 100 and no hopping is needed.
        ScoreManager.score = 100;
        Run("wait 3");
        Assert.Contains("popup=[SHARE|Wow! You are doing great!|Popup0=SHARE,Popup1=NO]", State);
        Run("click Popup0", "wait 1");
        Assert.Equal(new[] { "shared https://example.com/app New score!" }, Lines("facebook: "));
        Assert.Contains("popup=none", State);
        Run("click Play", "wait 0.6");
        Hops(1);
        // A second score over 100 offers no share, because only the first one does.
        ScoreManager.score = 120;
        Run("wait 3");
        Assert.Contains("games=2", State);
        Assert.Contains("popup=none", State);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterThirtyGamesTheRatePopupOpensTheStoreOnYesAndWaitsThirtyMoreOnNo()
    {
        // Twenty-nine earlier games, so the run below is the thirtieth.
        for (int i = 0; i < 29; i++)
        {
            Stats.UpdateStats(1, 0, 10);
        }
        Play();
        Hops(1);
        Run("wait 3");
        Assert.Contains("games=30", State);
        Assert.Contains("popup=[RATE US|Enjoying the game? Please rate it!|Popup0=YES,Popup1=NO]", State);
        Run("click Popup1", "wait 1");
        // Answering NO moves the prompt to 60 games.
        Assert.Equal(60, PlayerPrefs.GetInt(RateApp.KEY_NUMBER_OF_GAMEPLAY_TO_RATE));
        Load("GamePlay");
        Assert.Contains("popup=none", State);
        // The 60-game mark is reached through UpdateStats alone, and the popup then opens on the
        // menu load with no run played.
        for (int i = 0; i < 30; i++)
        {
            Stats.UpdateStats(1, 0, 10);
        }
        Load("GamePlay");
        Run("click Popup0", "wait 1");
        // YES opens the store page, and after that the popup is not shown again.
        Assert.Contains("open url: " + RateApp.ANDROID_RATE_LINK, Printed);
        Load("GamePlay");
        Assert.Contains("popup=none", State);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NoAdBeforeSeventySecondsOfPlayThenAnInterstitialWhenDue()
    {
        Play();
        Hops(1);
        // The run's play time is under 70 s, so no ad, no revival offer and no first-ad key, even
        // with a score of 60.
        ScoreManager.score = 60;
        Run("wait 3");
        Assert.False(PlayerPrefs.HasKey("keyFirstAd"));
        Assert.Contains("popup=none", State);
        Assert.DoesNotContain("Revive", State);
        Assert.DoesNotContain("ad:", Printed);
        Run("click Play", "wait 70"); // the player idles at the start of the run: counted play
        Hops(1);
        Run("wait 3");
        // The first interstitial stores the first-ad key as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("keyFirstAd"));
        Assert.Equal(1, Count("ad: interstitial"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PeriodicRevivalButtonContinuesFromTheLastScoreAndTheVideoPlaysAtTheNextStart()
    {
        // The first ad is already marked, so revival can be offered.
        PlayerPrefs.SetInt("keyFirstAd", 1);
        Play();
        Hops(1);
        // With a score of 30 the menu shows a Revive button. The next test shows that 60 gives a
        // popup instead.
        ScoreManager.score = 30;
        Run("wait 3");
        Assert.Contains("Revive", State);
        Run("click Revive", "wait 0.6");
        // The revived run continues from 30, so one hop makes 31.
        Assert.Contains("run=play score=30", State);
        Hops(1);
        Assert.Equal(31, ScoreManager.score);
        Assert.DoesNotContain("ad:", Printed);
        // No ad plays during the revived run. The rewarded video comes when that run ends, and
        // Revive is not offered again.
        Run("wait 3");
        Assert.Contains("ad: rewarded video", Printed);
        Assert.DoesNotContain("Revive", State);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ExpertRevivalPopupRestartsTheRunFromTheLastScoreWithoutAnAd()
    {
        PlayerPrefs.SetInt("keyFirstAd", 1);
        Play();
        Hops(1);
        // A score of 60 brings the RESUME popup, and resuming plays no ad.
        ScoreManager.score = 60;
        Run("wait 3");
        Assert.Contains("popup=[RESUME|Resume the game?|Popup0=RESUME,Popup1=NO]", State);
        Run("click Popup0", "wait 1");
        Assert.Contains("run=play score=60", State);
        Assert.DoesNotContain("ad:", Printed);
        Hops(1);
        Assert.Equal(61, ScoreManager.score);
        Assert.Empty(Engine.Exceptions);
    }
}

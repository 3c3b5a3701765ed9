// Play rules: when score and stars count, the jump tiers, landing bonus, the spring's enlarged platform and difficulty.
using System;
using UnityEngine;
using Xunit;

public class PlayRulesTests : GameTest
{
    // Loads GamePlay past the tutorial, presses Play and taps: the first scored landing, on the first platform's centre.
    static void StartRun()
    {
        // Skipping the tutorial makes Play start a scored run at once, and the tap gives the first
        // scored landing, score 1.
        PlayerPrefs.SetInt("keyFirstTimeTutorial", 1);
        Load("GamePlay");
        Run("click Play", "wait 0.5", "tap", "wait 0.3");
    }

    static Platform[] Platforms()
    {
        Transform all = GameObject.Find("Platforms").transform;
        Platform[] found = new Platform[all.childCount];
        for (int i = 0; i < found.Length; i++)
        {
            // Each child of Platforms holds its Platform component at PlatformParent/Body, and the
            // children are returned in hierarchy order.
            found[i] = all.GetChild(i).Find("PlatformParent").Find("Body").GetComponent<Platform>();
        }
        return found;
    }

    // The active platform nearest ahead of the player.
    static Platform Next()
    {
        Platform next = null;
        // Platforms less than 1.5 ahead of the player, including the one it stands on, are
        // skipped. Among the active ones left, the smallest x wins, or the result is null if none
        // is left.
        float min = Player.instance.transform.position.x + 1.5f;
        foreach (Platform p in Platforms())
        {
            float x = p.transform.position.x;
            if (p.gameObject.activeInHierarchy && x > min && (next == null || x < next.transform.position.x))
                next = p;
        }
        return next;
    }

    // Taps 0.45 s after the bounce and steers the fall to land `offset` (platform units) off the next platform's centre.
    static Platform Hop(float offset)
    {
        Transform player = Player.instance.transform;
        Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
        Platform next = Next();
        // The fixed wait puts the tap at the same point of every bounce, so each hop starts alike.
        Run("wait 0.45", "tap");
        // On each frame, up to 120, the player is placed so that one frame's motion brings it to
        // the target: target minus velocity × timeScale / 60. For example, offset 0.6 on a
        // platform scaled 0.8 aims 0.48 right of its centre. The loop stops once the platform
        // reports the landing.
        for (int i = 0; i < 120 && !next.infoPassedToPlayer; i++)
        {
            float x = next.transform.position.x + offset * next.transform.lossyScale.x - rb.velocity.x * Time.timeScale / 60f;
            player.position = new Vector3(x, player.position.y, 0);
            Frames(1);
        }
        Assert.True(next.infoPassedToPlayer);
        return next;
    }

    static void Collect()
    {
        ScoreManager.instance.UpdateScore(1);
        ScoreManager.instance.UpdateStar();
    }

    static void AssertCounts(int score, int stars)
    {
        Assert.Equal(score, ScoreManager.score);
        Assert.Equal(stars, ScoreManager.star);
        // Every star counted is also one vc, so stars and balance must agree.
        Assert.Equal(stars, IStore.GetBalance("vc"));
    }

    [Fact]
    public void ScoreAndStarsCountOnlyInARunNotInTheTutorialAndAStarGivesOneVc()
    {
        Load("GamePlay");
        Collect();
        // The first Play is the tutorial; UIManager sets isInGamePlay 0.4 s in, so only the tutorial flag stops scoring.
        Run("click Play", "wait 1");
        Assert.Contains("run=tutorial", State);
        Collect();
        AssertCounts(0, 0);

        // After the tutorial, the next Play is a real run, so both the point and the star count.
        Run("click TutorialOk", "wait 1.5", "click Play", "wait 0.5");
        Collect();
        AssertCounts(1, 1);

        Run("tap");
        // The run gets up to 300 frames to end after the tap.
        for (int i = 0; i < 300 && !GlobalData.isInGameOver; i++)
            Frames(1);
        Collect();
        // After game over the star adds nothing: stars and vc stay at 1.
        AssertCounts(2, 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void JumpGrowsOncePerTierPast25_75_150And260()
    {
        StartRun();
        // No spring can come up, so none alters a jump.
        Difficulty.nextSpringAtScore = int.MaxValue;
        Rigidbody2D rb = Player.instance.GetComponent<Rigidbody2D>();
        int[] tiers = { 25, 75, 150, 260 };
        for (int i = 0; i < tiers.Length; i++)
        {
            // The centre bonus reaches the tier's score before the bounce (old jump); the bounce's point passes it.
            ScoreManager.score = tiers[i] - 1;
            Hop(0f);
            // The jump speed for tier i is 8 × (1 + 0.15 i) / mass: 8, 9.2, 10.4, 11.6 and, past
            // 260, 12.8.
            Assert.Equal(8f * (1 + 0.15f * i) / Scenes.PlayerMass, rb.velocity.x, 3);
            // This off-centre hop is the first bounce after the tier is passed, and it carries the
            // larger jump.
            Hop(0.6f);
            Assert.Equal(8f * (1 + 0.15f * (i + 1)) / Scenes.PlayerMass, rb.velocity.x, 3);
        }
        // A tier is applied once: a lower score later does not bring back a smaller jump.
        ScoreManager.score = 30;
        Hop(0f);
        // 12.8 = 8 × 1.6, with all four tiers applied; dropping the score to 30 keeps it.
        Assert.Equal(12.8f / Scenes.PlayerMass, rb.velocity.x, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LandingBonusSkipsTheFirstScoredLandingOfARunAndNeedsWithin035OfTheCentre()
    {
        StartRun();
        Assert.Equal(1, ScoreManager.score);
        // 0.34 is within 0.35 of the centre, so the point and the bonus take the score from 1 to
        // 3. At 0.36 only the point counts: 3 to 4.
        Hop(0.34f);
        Assert.Equal(3, ScoreManager.score);
        Hop(-0.36f);
        Assert.Equal(4, ScoreManager.score);

        // A new run starts at 1 again, so its first scored landing again gets no bonus.
        StartRun();
        Assert.Equal(1, ScoreManager.score);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFallenCandyOrSpringFallsFromTheStartingSpeedWhenItsPlatformComesBack()
    {
        StartRun();
        // This platform is two past the next one, so the player cannot land on it during the 30
        // frames.
        Platform p = Array.Find(Platforms(), q => q.platformId == Next().platformId + 2); // out of the player's reach
        float[] first = null;
        for (int use = 0; use < 2; use++)
        {
            // Switching the platform off and on is what the pool does when it reuses it.
            p.gameObject.SetActive(false);
            p.gameObject.SetActive(true); // the pool brings the platform back
            p.candyObject.SetActive(true);
            p.springObject.SetActive(true);
            p.candyScript.isToAnimate = p.springScript.isToAnimate = true;
            float candy = p.candyObject.transform.position.y, spring = p.springObject.transform.position.y;
            // The drop over 30 frames on the second use must match the first to four decimals, so
            // nothing of the first fall carries into the second.
            Frames(30);
            float[] fell = { candy - p.candyObject.transform.position.y, spring - p.springObject.transform.position.y };
            first = first ?? fell;
            Assert.Equal(first[0], fell[0], 4);
            Assert.Equal(first[1], fell[1], 4);
        }
    }

    [Fact]
    public void SpringEnlargesTheThirdPlatformOnUnlessItCarriesARock()
    {
        StartRun();
        Hop(0.6f);
        // Setting both the score and nextSpringAtScore to 40 lets the coming platforms carry a
        // spring, and up to ten hops look for one.
        ScoreManager.score = 40;
        Difficulty.nextSpringAtScore = 40;
        for (int i = 0; i < 10 && !Next().springObject.activeSelf; i++)
            Hop(0.6f);
        Platform spring = Next();
        Platform third = Array.Find(Platforms(), p => p.platformId == spring.platformId + 3);

        // Landing at the spring's local x takes the spring, and the platform three further on
        // grows to 1.5 in x and y.
        Hop(spring.springObject.transform.localPosition.x);
        Assert.Equal(new Vector3(1.5f, 1.5f, 0f), third.platformParent.localScale);

        Platform rock = Array.Find(Platforms(), p => p.gameObject.activeInHierarchy && (p.rockHigh.activeSelf || p.rockLow.activeSelf));
        // Pointing the taken spring three platforms before the rock platform makes SpringTaken
        // target it, and because it carries a rock it keeps scale one.
        PlatformManager.springEnabledPlatformId = rock.platformId - 3;
        PlatformManager.SpringTaken();
        Assert.Equal(Vector3.one, rock.platformParent.localScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RangeAndScaleFollowTheHigherOfScoreAndBest()
    {
        Stats.UpdateStats(150, 0, 0);
        Load("GamePlay");
        Platform[] created = Platforms();
        // With best 150, the first platforms are already 6.25 apart.
        Assert.Equal(6.25f, created[1].transform.position.x - created[0].transform.position.x, 3);

        // Range and scale follow max(score, best): under 25 gives 4.75 and 0.90–1.00; from 25,
        // 5.25 and 0.80–1.00; from 75, 5.75 and 0.70–0.90; from 150, 6.25 and 0.60–0.80; from 260,
        // 6.75 and 0.55–0.80. So (20, 75) uses 75.
        CheckDifficulty(24, 0, 4.75f, 90, 100);
        CheckDifficulty(0, 25, 5.25f, 80, 100);
        CheckDifficulty(74, 10, 5.25f, 80, 100);
        CheckDifficulty(20, 75, 5.75f, 70, 90);
        CheckDifficulty(149, 0, 5.75f, 70, 90);
        CheckDifficulty(150, 100, 6.25f, 60, 80);
        CheckDifficulty(0, 259, 6.25f, 60, 80);
        CheckDifficulty(260, 0, 6.75f, 55, 80);
    }

    static void CheckDifficulty(int score, int best, float range, int low, int high)
    {
        // DeleteAll clears the best left by the previous call, so UpdateStats sets exactly this
        // one.
        PlayerPrefs.DeleteAll();
        Stats.UpdateStats(best, 0, 0);
        ScoreManager.score = score;
        Assert.Equal(range, Difficulty.GetRange());
        float min = 1f, max = 0f;
        // 300 scales are drawn, and their least and greatest must equal the bounds exactly, so
        // both ends are expected to come up.
        for (int i = 0; i < 300; i++)
        {
            float s = Difficulty.GetScale().x;
            min = Math.Min(min, s);
            max = Math.Max(max, s);
        }
        Assert.Equal(low / 100f, min);
        Assert.Equal(high / 100f, max);
    }

    [Fact]
    public void NextSpringComes30To39AndNextRock1To19PointsOn()
    {
        int springMin = int.MaxValue, springMax = 0, rockMin = int.MaxValue, rockMax = 0;
        for (int i = 0; i < 300; i++)
        {
            // Each call starts from 100: the spring moves 30 to 39 points on and the rock 1 to 19,
            // and over 300 calls each end is expected to appear.
            Difficulty.IncreaseNextSpringScore(100);
            Difficulty.IncreaseNextRockScore(100);
            springMin = Math.Min(springMin, Difficulty.nextSpringAtScore);
            springMax = Math.Max(springMax, Difficulty.nextSpringAtScore);
            rockMin = Math.Min(rockMin, Difficulty.nextRockAtScore);
            rockMax = Math.Max(rockMax, Difficulty.nextRockAtScore);
        }
        Assert.Equal(new[] { 130, 139, 101, 119 }, new[] { springMin, springMax, rockMin, rockMax });
    }
}

// Stats: the saved totals of each run.
using Xunit;

/// <summary>
/// Checks that UpdateStats keeps the best, counts games, sums scores and stores a whole-number
/// average and time.
/// </summary>
public class StatsTests : GameTest
{
    [Fact]
    public void UpdateStatsKeepsBestCountsGamesAndAveragesWholeNumbers()
    {
        Stats.UpdateStats(120, 3, 40.9f);
        Stats.UpdateStats(80, 1, 30.5f);
        Stats.UpdateStats(50, 0, 10.2f);

        Assert.Equal(120, Stats.GetBestScore());
        Assert.Equal(3, Stats.GetGamePlayed());
        Assert.Equal(250, Stats.Get(Stats.GetKey("Default", Stats.TotalScore)));
        Assert.Equal(83, Stats.Get(Stats.GetKey("Default", Stats.AverageScore)));
        // The time adds up to 80, not 81.6, so each time (40.9, 30.5, 10.2) is cut to a whole
        // number before summing. The average is 250 / 3 = 83.
        Assert.Equal(80, Stats.Get(Stats.GetKey("Default", Stats.TimeSpent)));
        Assert.Equal(50, Stats.GetLastGamePlayScore());
        Assert.Equal(0, Stats.GetLastGamePlayStar());
    }
}

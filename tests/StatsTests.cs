// Stats: the saved totals of each run and the stats page.
using UnityEngine;
using Xunit;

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
        Assert.Equal(80, Stats.Get(Stats.GetKey("Default", Stats.TimeSpent)));
        Assert.Equal(50, Stats.GetLastGamePlayScore());
        Assert.Equal(0, Stats.GetLastGamePlayStar());
    }

    [Fact]
    public void StatsPageShowsTheTotalsAndTimeInMinutesAndSeconds()
    {
        Stats.UpdateStats(30, 2, 125.7f);
        Load("Stats");

        Stats stats = Object.FindObjectOfType<Stats>();
        Assert.Equal("30", stats.UIBestScore.text);
        Assert.Equal("1", stats.UIGamePlayed.text);
        Assert.Equal("2m 5s", stats.UITimeSpent.text);
    }
}

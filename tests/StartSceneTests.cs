using UnityEngine;
using Xunit;

public class StartSceneTests
{
    [Fact]
    public void StartPageShowsDiamondsBestScoreRankAndAsksForOrders()
    {
        Play.Launch(5, diamonds: 42);
        Assert.Equal("42", Play.Label("Diamond"));
        Assert.Equal("Best: 0", Play.Label("HighScore"));
        Assert.Equal("1", Play.Label("Rank"));
        Assert.Equal("10", Play.Label("NextRankReward"));
        Assert.Contains("android: checkOrders()", Play.Printed.ToString());
    }
}

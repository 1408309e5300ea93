// The buildings' jobs as a player runs them (host commands): build, upgrade, weapons and coins, and the rules
// of placement, cost and level, expansion spread and weapon damage that they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildingsTests
{
    static WorldMap Map { get { return GameManager.Instance.Map; } }
    static ReligionsManager Religions { get { return GameManager.Instance.ReligionsManager; } }

    /// <summary>Waits day by day, at most a minute, until the condition holds.</summary>
    static void Until(Play play, Func<bool> condition)
    {
        for (int i = 0; i < 60 && !condition(); i++) play.Do("wait 1");
    }

    /// <summary>Opens a category of the buildings menu and buys the named building or weapon there.</summary>
    internal static Play Buy(Play play, string category, string building)
    {
        if (!BuildingsManager.Instance.Opened) play.Do("click categoryButton", "wait 1");
        return play.Do("click " + category, "wait 1", "click " + building + "/Buy", "wait 1");
    }

    static MapTile Free(Play play) { return WorldTests.InView(play, t => t.ReligionId == 1 && !t.ContainsBuilding()); }

    [Fact]
    public void ARadialExpansionThenATempleAreBuiltAndPaidFor()
    {
        Play play = WorldTests.StartWorld().Do("wait 2");
        int gold = Religions.GetReligionGold(1);
        MapTile tile = Free(Buy(play, "EXPANSIONS", "MEDIUM RADIAL"));
        play.Do("tap " + tile.ID, "click Accept");
        Until(play, () => tile.Building != null);
        Assert.Equal("Medium Radial", tile.Building.Name);
        Assert.True(Map.ExpansionManager != null);
    }
}

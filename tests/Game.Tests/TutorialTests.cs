// The tutorial as a player plays it (host commands): each state's steps done as its notes ask, to the end,
// or skipped at any state; and the rule that a click the tutorial does not expect is swallowed.
using System;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static WorldMap Map { get { return GameManager.Instance.Map; } }
    static int Gold { get { return GameManager.Instance.ReligionsManager.GetReligionGold(1); } }

    static void Until(Play play, Func<bool> condition)
    {
        play.Until(condition, 120);
        Assert.True(condition());
    }

    static readonly string[] States = { nameof(GlobeManipulationState), nameof(TilePlacementState), nameof(GlobeViewsState), nameof(NaturalExpansionsState),
        nameof(BuildingsShowcaseState), nameof(BuildingExpansionsState), nameof(TreeViewState), nameof(GeneralInformationsState) };

    /// <summary>What each state's notes ask for, in the states' order.</summary>
    static readonly Action<Play>[] Steps =
    {
        p => p.Do("click okButton", "drag 200 100", "drag 200 100", "wait 1", "pinch 60", "wait 1", "pinch -120", "wait 1"),
        p => p.Do("click okButton", "tap " + WorldTests.InView(p, t => !t.IsWater() && t.ReligionId == 0).ID, "click yesButton", "wait 1"),
        p => p.Do("click okButton", "click ShowPopulation", "click ShowWealth", "click endOk", "wait 1"),
        p => p.Do("click okButton", "wait 1"),
        p => p.Do("click religionsOk", "click okButton", "click categoryButton", "wait 1", "click EXPANSIONS", "wait 1", "click expansionOk", "wait 1"),
        BuildingExpansions,
        TreeView,
        p => p.Do("click statisticsOk", "click saveOK", "slide timeSlider 0.5", "click endNoteOk", "wait 1"),
    };

    /// <summary>A pilgrim road from an own tile to a neighbour, then a temple, its upgrades and the weapons.</summary>
    static void BuildingExpansions(Play play)
    {
        Until(play, () => Gold >= 60);
        play.Do("click PILGRIM ROAD/Buy", "wait 1");
        MapTile start = WorldTests.InView(play, t => t.ReligionId == 1);
        play.Do("tap " + start.ID, "tap " + WorldTests.InView(play, t => t.IsNeighbourOf(start) && !t.IsWater()).ID);
        Until(play, () => Play.IsActive("finalOkButton"));
        play.Do("click finalOkButton", "click categoryButton", "wait 1", "click BUILDINGS", "wait 1", "click buildingsOk", "click TEMPLE/Buy", "wait 1");
        Until(play, () => Gold >= 40);
        MapTile temple = WorldTests.InView(play, t => t.ReligionId == 1 && !t.ContainsBuilding());
        play.Do("tap " + temple.ID);
        Until(play, () => temple.Building != null);
        play.Do("tap " + temple.ID, "wait 1", "click propertiesOk", "wait 1", "click categoryButton", "wait 1", "click WEAPONS", "wait 1", "click weaponsOk", "click finalRadialOk", "wait 1");
    }

    /// <summary>A god token collected, then the tree opened, Faith bought, Scripture looked at and the tree closed.</summary>
    static void TreeView(Play play)
    {
        play.Do("click godTokensOk", "wait 1");
        Vector3 token = Host.Find("GodToken(Clone)").transform.position;
        WorldTests.InView(play, t => Vector3.Angle(t.Position, token) < 3);
        play.Do("tap GodToken(Clone)");
        Until(play, () => GameManager.Instance.ReligionsManager.GetReligionTokens(1) > 0);
        play.Do("wait 1", "click ToggleTreeView", "click treeViewGeneralNoteOk", "click expandingNoteOk", "click BuyCurrent", "click viewOtherNoteOk",
            "click Scripture", "click selectedNoteOk", "click previewNoteOk", "click lastNoteOk", "wait 1", "click ToggleTreeView", "wait 1");
    }

    static void GameGoesOn(Play play)
    {
        Assert.False(GameManager.Instance.IsTutorial);
        Assert.False(Play.IsActive("Tutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialPlayed", 0));
        if (!Map.HasBegun) play.Do("click StartInfoClosed", "tap " + WorldTests.InView(play, t => !t.IsWater() && t.ReligionId == 0).ID, "click Accept", "wait 1");
        Assert.True(Play.IsActive("Save") && Play.IsActive("ShowStatistics") && Play.IsActive("ToggleTreeView") && Play.IsActive("categoryButton"));
        int day = Map.DayNo;
        play.Do("wait 5");
        Assert.True(Map.DayNo > day);
    }

    [Fact]
    public void PlayTutorialRunsEveryStateToItsEnd()
    {
        Play play = new Play(tutorialPlayed: false).Do("click PlayTutorial", "wait 2");
        for (int i = 0; i < Steps.Length; i++)
        {
            Assert.True(Play.IsActive(States[i]), States[i]);
            Steps[i](play);
        }
        Assert.Contains(Map.MapTiles, t => t.Building != null && t.Building.Name == "Temple");
        Assert.True(SceneSetup.Get<TreeViewObject>(TreeViewController.Instance, "rootNode").WasBought());
        GameGoesOn(play);
    }

    [Theory]
    [InlineData(0)] [InlineData(2)]
    public void NewGameStartsTheTutorialThatSkipEndsAtAnyState(int state)
    {
        Play play = new Play(tutorialPlayed: false).Do("click StartGame", "wait 2");
        for (int i = 0; i < state; i++) Steps[i](play);
        play.Do("click skipTut", "click tutNo");
        Assert.True(Play.IsActive(States[state]) && Play.IsActive("skipTut"));
        play.Do("click skipTut", "click tutYes", "wait 1");
        GameGoesOn(play);
    }

    [Fact]
    public void AClickTheTutorialDoesNotExpectIsSwallowed()
    {
        Play play = new Play(tutorialPlayed: false).Do("click PlayTutorial", "wait 2", "click ShowTerrain");
        Assert.Contains("click on ShowTerrain refused", play.Output.ToString());
        Assert.NotEqual(MapVisual.TERRAIN, Map.CurrentVisual);
    }
}

// The tutorial as a player plays it (host commands): each state's steps done as its notes ask, to the end,
// or skipped at any state; and the rule that a click the tutorial does not expect is swallowed.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static WorldMap Map { get { return GameManager.Instance.Map; } }

    static void Until(Play play, Func<bool> condition)
    {
        play.Until(condition, 120);
        Assert.True(condition());
    }

    static readonly string[] States = { nameof(GlobeManipulationState), nameof(TilePlacementState), nameof(GlobeViewsState), nameof(NaturalExpansionsState),
        nameof(BuildingsShowcaseState), nameof(BuildingExpansionsState), nameof(TreeViewState), nameof(TreeViewState), nameof(GeneralInformationsState) };

    /// <summary>The README's tutorial lines, state by state, each followed by wait 1; tiles are taken from the tiles listing as its notes say.</summary>
    static readonly Action<Play>[] Steps =
    {
        p => Type(p, "click okButton", "drag 200 100", "drag 200 100", "pinch 60", "pinch -120"),
        p => { Type(p, "click okButton"); Type(p, "tap " + Pick(p, "free land"), "click yesButton"); },
        p => Type(p, "click okButton", "click ShowPopulation", "click ShowWealth", "click endOk"),
        p => Type(p, "click okButton"),
        p => Type(p, "click religionsOk", "click okButton", "click categoryButton", "click EXPANSIONS", "click expansionOk"),
        BuildingExpansions,
        TreeView,
        p => Type(p, "click ToggleTreeView"),
        p => Type(p, "click statisticsOk", "click saveOK", "slide timeSlider 0.5", "click endNoteOk"),
    };

    static void Type(Play play, params string[] lines)
    {
        foreach (string line in lines) play.Do(line, "wait 1");
    }

    /// <summary>A tile of the tiles listing: of an owner, or lit (marked +) where the owner is null.</summary>
    static int Pick(Play play, string owner)
    {
        return Play.Id(play.Tiles(owner).First(e => owner != null || e.EndsWith("+")));
    }

    static int HudNumber(string label) { return int.Parse(Play.Text(label)); }

    /// <summary>A pilgrim road from an own tile to a lit one, then a temple, its upgrades and the weapons.</summary>
    static void BuildingExpansions(Play play)
    {
        Until(play, () => HudNumber("goldLabel") >= 60);
        Type(play, "click PILGRIM ROAD/Buy");
        Type(play, "tap " + Pick(play, "religion 1 (yours)"));
        Type(play, "tap " + Pick(play, null));
        Until(play, () => Play.IsActive("finalOkButton"));
        Type(play, "click finalOkButton", "click categoryButton", "click BUILDINGS", "click buildingsOk", "click TEMPLE/Buy");
        Until(play, () => HudNumber("goldLabel") >= 40);
        // A tile lit for the temple: one of the player's that had no building when it was bought (the road's may have gone since).
        int temple = Pick(play, null);
        // A long day: the second tap comes before the temple stands, and is ignored.
        GameManager.Instance.ChangeTimeInterval(60f);
        Type(play, "tap " + temple, "tap " + temple);
        GameManager.Instance.ChangeTimeInterval(1f);
        Until(play, () => play.Tiles("religion 1 (yours)").Contains(temple + "*"));
        Type(play, "tap " + temple, "click propertiesOk", "click categoryButton", "click WEAPONS", "click weaponsOk", "click finalRadialOk");
    }

    /// <summary>A god token found by turning the globe and collected, then the tree opened, Faith bought and Scripture looked at, up to the note that asks to close it.</summary>
    static void TreeView(Play play)
    {
        Type(play, "click godTokensOk");
        // A token lasts a while and a new one comes every 8 s: turn the globe until one shows, and take it.
        for (int i = 0; i < 10 && HudNumber("godTokensLabel") == 0; i++)
        {
            for (int turn = 0; turn < 24 && !play.Print("tiles").Contains("GodToken(Clone)"); turn++) Type(play, "drag 60 0");
            Type(play, "tap GodToken(Clone)");
            play.Until(() => HudNumber("godTokensLabel") > 0, 3);
        }
        Assert.Equal(1, HudNumber("godTokensLabel"));
        Type(play, "click ToggleTreeView", "click treeViewGeneralNoteOk", "click expandingNoteOk", "click BuyCurrent", "click viewOtherNoteOk",
            "click Scripture", "click selectedNoteOk", "click previewNoteOk", "click lastNoteOk");
    }

    static void GameGoesOn(Play play)
    {
        Assert.False(GameManager.Instance.IsTutorial);
        Assert.False(Play.IsActive("Tutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialPlayed", 0));
        Assert.DoesNotContain("Exception", play.Output.ToString());
        if (!Map.HasBegun) play.Do("click StartInfoClosed", "wait 1", "tap " + Pick(play, "free land"), "click Accept", "wait 1");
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
    [InlineData(0)] [InlineData(2)] [InlineData(6)] [InlineData(7)]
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
    public void AGlobeZoomedInOnTheMenuStillPassesTheZoomSteps()
    {
        Play play = new Play(tutorialPlayed: false).Do("pinch 10", "click PlayTutorial", "wait 2");
        Steps[0](play);
        Assert.True(Play.IsActive(nameof(TilePlacementState)));
    }

    [Fact]
    public void AClickTheTutorialDoesNotExpectIsSwallowed()
    {
        Play play = new Play(tutorialPlayed: false).Do("click PlayTutorial", "wait 2", "click ShowTerrain");
        Assert.Contains("click on ShowTerrain refused", play.Output.ToString());
        Assert.NotEqual(MapVisual.TERRAIN, Map.CurrentVisual);
    }
}

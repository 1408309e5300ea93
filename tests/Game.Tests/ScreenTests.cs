// The host's screen as a player reads it: show prints only what NGUI would draw, with the state that sprites
// and sliders carry, and tiles lists the globe's tiles in view by owner.
using System.Linq;
using Xunit;

public class ScreenTests
{
    static MapTile Tile(int id) { return WorldTests.Map.MapTiles.Single(t => t.ID == id); }

    [Fact]
    public void ShowPrintsOnlyTheCurrentNoteAndTilesListsTheGlobeInViewByOwner()
    {
        Play play = new Play(tutorialPlayed: false);
        Assert.Contains("/difficultyLevel: Normal", play.Print("show"));

        // The tutorial's notes wait off screen until their state shows them one by one.
        play.Do("click StartGame", "wait 2");
        string screen = play.Print("show");
        Assert.Contains("aimInfo/Label: This is your world.", screen);
        Assert.DoesNotContain("rotateNote", screen);
        Assert.DoesNotContain("zoomInNote", screen);
        screen = play.Do("click okButton", "wait 1").Print("show");
        Assert.Contains("rotateNote/Label: Drag across the screen", screen);
        Assert.DoesNotContain("aimInfo", screen);

        play.Do("click skipTut", "click tutYes", "wait 1", "click StartInfoClosed", "wait 1");
        int[] free = play.Tiles("free land").Select(Play.Id).ToArray();
        Assert.NotEmpty(free);
        Assert.All(free, id => Assert.True(!Tile(id).IsWater() && Tile(id).ReligionId == 0));
        Assert.All(play.Tiles("water").Select(Play.Id), id => Assert.True(Tile(id).IsWater()));
        play.Do("tap " + free[0], "click Accept", "wait 1");
        Assert.Equal(new[] { free[0].ToString() }, play.Tiles("religion 1 (yours)"));
        screen = play.Print("show");
        Assert.Contains("/ShowReligions: view_0_chose", screen);
        Assert.Contains("/timeSlider: 0.", screen);
    }
}

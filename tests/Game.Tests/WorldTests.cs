// The living world's jobs as a player runs them (host commands): a new game, days, map views, speed and
// pause, save and Continue after a restart, back to the menu and quit, and the end of the game.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Shared with the other test classes so they read the same map and religions the game holds.
    /// </summary>
    internal static WorldMap Map { get { return GameManager.Instance.Map; } }
    internal static ReligionsManager Religions { get { return GameManager.Instance.ReligionsManager; } }

    /// <summary>
    /// True when any label in the scene shows exactly this text.
    /// </summary>
    static bool Logged(string text)
    {
        return Engine.SceneObjects.Any(go => go.GetComponent<UILabel>() != null && go.GetComponent<UILabel>().text == text);
    }

    /// <summary>A tile that a tap on its screen point reaches, the nearest to the screen's centre; the globe is turned until one shows.</summary>
    internal static MapTile InView(Play play, Func<MapTile, bool> match)
    {
        // Up to five attempts to turn the globe; any matching tile reachable by a tap ends the
        // search.
        for (int turn = 0; turn < 5; turn++)
        {
            MapTile tile = Map.MapTiles.Where(match).Where(Tappable).OrderBy(t => (Camera.main.WorldToScreenPoint(t.Position) - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f)).magnitude).FirstOrDefault();
            if (tile != null) return tile;
            // A drag of two pixels turns the globe about a degree: toward the nearest such tile.
            Vector3 target = Map.MapTiles.Where(match).OrderByDescending(t => Vector3.Dot(t.Position, Camera.main.transform.position)).First().Position.normalized;
            Vector3 now = Camera.main.transform.parent.rotation.eulerAngles;
            // Signed angles to turn, yaw from the horizontal direction and pitch from the height,
            // with pitch clamped to ±50 degrees.
            double yaw = Turn(now.y, Math.Atan2(target.x, target.z) * 180 / Math.PI), pitch = Turn(now.x, Math.Clamp(-Math.Asin(target.y) * 180 / Math.PI, -50, 50));
            // Two pixels per degree: a yaw of 30 gives "drag 60 …", and the wait lets the globe
            // settle before the next check.
            play.Do(string.Format(CultureInfo.InvariantCulture, "drag {0:F0} {1:F0}", 2 * yaw, 2 * pitch), "wait 3");
        }
        throw new InvalidOperationException("no such tile comes into view");
    }

    /// <summary>
    /// Shortest signed difference, in [-180, 180): from 10 to 360 gives ((350 % 360) + 540) % 360 -
    /// 180 = -10.
    /// </summary>
    static double Turn(double from, double to) { return ((to - from) % 360 + 540) % 360 - 180; }

    internal static bool Tappable(MapTile tile)
    {
        Vector3 point;
        // A null from `Host.Hidden` means nothing covers the tile, so a tap there reaches it.
        return Host.Hidden(tile.Transform.gameObject, out point) == null;
    }

    /// <summary>A new game whose start tile, a free land tile in view (that the condition picks), is accepted: the days begin.</summary>
    internal static Play StartWorld(Play play = null, Func<MapTile, bool> match = null)
    {
        // A fresh play when none is given; a given one keeps any settings already clicked.
        play = (play ?? new Play()).NewGame();
        // Free land only, narrowed further by the caller's condition when one is given.
        return play.Do("tap " + InView(play, t => !t.IsWater() && t.ReligionId == 0 && (match == null || match(t))).ID, "click Accept", "wait 1");
    }

    /// <summary>A radial building as the buildings data holds one: its expansion reaches two tiles.</summary>
    internal static BuildingModel Radial()
    {
        // Fields are set through `SceneSetup`: a radial expansion over two tiles, one level
        // costing 10 with expansion strength 5, and empty object and religion tables.
        BuildingModel radial = new BuildingModel();
        SceneSetup.Set(radial, "expansionType", ExpansionType.RADIAL);
        SceneSetup.Set(radial, "area", 2);
        SceneSetup.Set(radial, "buildingInfluence", new[] { new BuildingModel.BuildingBoosts { cost = 10, ExpansionStrength = 5 } });
        SceneSetup.Set(radial, "buildingReferencePerLevel", new GameObject[0]);
        SceneSetup.Set(radial, "religionToBuilding", new BuildingModel.ReligionToBuilding[0]);
        return radial;
    }

    [Fact]
    public void NewGameMakesTheGlobeAndBeginsOnAnAcceptedLandTile()
    {
        Play play = new Play().Do("click StartGame", "wait 2");
        // The tile count must equal what `MapModel` gives for the difficulty's map size plus 4.
        Assert.Equal(new MapModel(GameManager.Instance.DifficultySettings.MapSize + 4).hexTiles, Map.MapTiles.Count);
        // Neighbourhood must be symmetric: every neighbour of a tile lists the tile back.
        Assert.All(Map.MapTiles, t => Assert.All(t.GetNeighbours(), n => Assert.True(n.IsNeighbourOf(t))));
        Assert.Equal(Vector3.zero, Play.Find<Transform>("startInfo").localPosition);
        play.Do("click StartInfoClosed", "wait 1");
        Assert.Equal("Select your starting position.", Play.Text("ScreenNote/widget/label"));

        play.Do("tap " + InView(play, t => t.IsWater()).ID, "wait 1");
        Assert.Equal("Religion can't be placed on water", Play.Text("GUIPopup/mainTween/textLabel"));
        // A tap while the popup slides away shows the next one.
        play.Do("click OK", "tap " + InView(play, t => t.ReligionId > 1).ID, "wait 1");
        Assert.Equal("This tile is already taken by another religion", Play.Text("GUIPopup/mainTween/textLabel"));
        // A popup that the last one's answer opens stays.
        play.Do("click OK", "wait 1");
        // A popup opened from the previous popup's answer callback must stay on screen.
        GUIPopup.Show("Go on?", GUIPopupType.YES_NO, _result => GUIPopup.Show("Gone on.", GUIPopupType.OK));
        play.Do("wait 1", "click Yes", "wait 1");
        Assert.Equal("Gone on.", Play.Text("GUIPopup/mainTween/textLabel"));
        play.Do("click OK", "wait 1");
        // The refused taps and popups must not start the days.
        Assert.False(Map.HasBegun);

        MapTile land = InView(play, t => !t.IsWater() && t.ReligionId == 0);
        play.Do("tap " + land.ID);
        Assert.Equal("Confirm your starting position.", Play.Text("ScreenNote/widget/label"));
        play.Do("click Accept", "wait 1");
        // The accepted tile belongs to the player's religion, id 1.
        Assert.Equal(1, land.ReligionId);
        Assert.True(Map.HasBegun);
        Assert.True(Logged("Everything begins"));
        // A note shown again while it fades out stays.
        ScreenNote.Show("Confirm your starting position.");
        play.Do("wait 1");
        ScreenNote.Hide();
        ScreenNote.Show("Select your starting position.");
        Assert.Contains("ScreenNote/widget/label: Select your starting position.", play.Do("wait 1").Print("show"));
    }

    [Fact]
    public void DaysPassReligionsSpreadAndTheHudFollows()
    {
        // Away from the CPU religions, so that none takes the start tile and ends the game while the days are counted.
        Play play = StartWorld(null, AITests.FarFromCpus).Do("slide timeSlider 1");
        // Tiles owned when the days begin; both spread and a change in religion 2's tokens are
        // awaited.
        int owned = Map.MapTiles.Count(t => t.ReligionId > 0);
        int tokens = Religions.GetReligionTokens(2);
        bool tokensChanged = false;
        // At most 60 waits of 5 s each; the loop stops early once tiles have spread and the tokens
        // have changed.
        for (int i = 0; i < 60 && (Map.MapTiles.Count(t => t.ReligionId > 0) <= owned || !tokensChanged); i++)
        {
            play.Do("wait 5");
            tokensChanged |= Religions.GetReligionTokens(2) != tokens;
        }
        Assert.True(Map.MapTiles.Count(t => t.ReligionId > 0) > owned);
        Assert.True(tokensChanged);
        // The HUD shows the day as one less than `DayNo`.
        Assert.Equal((Map.DayNo - 1).ToString(), Play.Text("dayLabel"));
        Assert.Equal(Religions.GetReligionGold(1).ToString(), Play.Text("goldLabel"));
        Assert.Equal(Religions.GetReligionTokens(1).ToString(), Play.Text("godTokensLabel"));
    }

    [Fact]
    public void TheSixMapViewsSwitchAndTheChosenButtonShows()
    {
        Play play = StartWorld();
        string[] views = { "ShowReligions", "ShowTerrain", "ShowPopulation", "ShowNaturalGoods", "ShowWealth", "ShowEducation" };
        // Counting down from 6 with `i % 6` visits `ShowReligions` first and then views 5 down to
        // 1, each once. The chosen index plus one is its `MapVisual` value.
        for (int i = views.Length; i > 0; i--)
        {
            play.Do("click " + views[i % views.Length]);
            int chosen = i % views.Length;
            Assert.Equal((MapVisual)(chosen + 1), Map.CurrentVisual);
            for (int j = 0; j < views.Length; j++)
            {
                UIButton button = Play.Find<UIButton>(views[j]);
                // Only the chosen button is disabled, and its sprite gets the "_chose" suffix.
                Assert.Equal(j != chosen, button.enabled);
                Assert.Equal("view_" + j + (j == chosen ? "_chose" : ""), button.normalSprite);
            }
        }
    }

    [Fact]
    public void TheTimeSliderSpeedsTheDaysAndPauseStopsThem()
    {
        Play play = StartWorld(null, AITests.FarFromCpus);
        int day = Map.DayNo;
        play.Do("wait 10");
        int slow = Map.DayNo - day;
        play.Do("slide timeSlider 1");
        day = Map.DayNo;
        play.Do("wait 10");
        // A full slider must give more than 1.4 times the days of the default speed in the same 10
        // s.
        Assert.True(Map.DayNo - day > slow * 1.4f, "days in 10 s: " + slow + " slow, " + (Map.DayNo - day) + " fast");

        play.Do("click Pause");
        Assert.True(Play.IsActive("PausePanel"));
        day = Map.DayNo;
        play.Do("wait 5");
        Assert.Equal(day, Map.DayNo);
        play.Do("click ResumePause", "wait 3");
        Assert.True(Map.DayNo > day);
    }

    static Dictionary<string, string[]> Saved()
    {
        // Lines of the prefs file are split at the first '='. Only values starting with "s" are
        // kept; the prefix is dropped and the rest is split on '|' into fields.
        return File.ReadAllLines(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")).Select(l => l.Split('=', 2))
            .Where(p => p[1].StartsWith("s")).ToDictionary(p => p[0], p => p[1].Substring(1).Split('|'));
    }

    static string RunHost(params string[] commands)
    {
        // Runs Host.dll as its own process, so the restart really starts the program again, with
        // commands fed on standard input.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(string.Join("\n", commands) + "\n");
            // Closing input marks the end of the commands. Reading all output before waiting
            // avoids a stall when the output buffer fills.
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void ASavedGameContinuesAfterARestartAndQuitEndsTheProgram()
    {
        StartWorld().Do("wait 5", "click Save");
        Dictionary<string, string[]> saved = Saved();
        int day = int.Parse(saved["WORLD_DATA"][0]);

        // The program again, with the same saved settings: the menu has no buildings button; Continue, save at once, play on,
        // open the tree and the statistics, quit.
        string output = RunHost("click categoryButton", "click Continue", "wait 1", "click Save", "wait 3", "show", "click ToggleTreeView", "wait 1", "click Faith",
            "click ToggleTreeView", "wait 1", "click ShowStatistics", "wait 1", "click CloseStatistics", "wait 1", "click categoryButton", "wait 1", "click Pause", "click Quit", "show");
        // The only missing or refused click allowed is the buildings button on the menu.
        Assert.Equal(new[] { "no active object categoryButton" }, output.Split('\n').Where(l => l.StartsWith("no active object") || l.EndsWith(" refused")));
        Dictionary<string, string[]> again = Saved();
        // Saving right after Continue must store the same day that was loaded.
        Assert.Equal(day, int.Parse(again["WORLD_DATA"][0]));
        foreach (string key in saved.Keys.Where(k => k.StartsWith("TILE_DATA_")))
        {
            // All but the take-over counter, which the first day's calculations move at once.
            Assert.Equal(saved[key].Take(10), again[key].Take(10));
        }
        int[] kept = { 1, 2, 6, 8, 9 }; // expansion, gold, tokens, tokens to come, player type; the tree gives the rest
        foreach (string key in saved.Keys.Where(k => k.StartsWith("RELIGION_")))
        {
            Assert.Equal(kept.Select(i => saved[key][i]), kept.Select(i => again[key][i]));
        }
        string hud = output.Split('\n').First(l => l.StartsWith("HUD: dayLabel "));
        // "HUD: dayLabel 12, …" split on spaces and commas gives "12" as the third token, which
        // must be past the saved day.
        Assert.True(int.Parse(hud.Split(' ', ',')[2]) > day, hud);
        Assert.EndsWith("Application.Quit", output.Trim());
        // Only one of the two "show" commands is echoed, so the program quits before the second
        // runs.
        Assert.Single(output.Split('\n'), l => l == "> show");
    }

    [Fact]
    public void BackToMenuShowsTheMenuAndANewGameStarts()
    {
        Play play = StartWorld();
        MapTile start = Religions.GetReligionTiles(1).First();
        // A building with its own expansion on the start tile, so going back to the menu must also
        // clear a building expansion.
        new BuildBuildingAction(GameManager.Instance.Player, Radial(), start).process();
        Assert.NotNull(start.Building.BuildingExpansion);

        play.Do("click Pause", "click AskBackToMenu", "click BackToMenu", "wait 1");
        Assert.True(Play.IsActive("StartGame"));
        Assert.False(Map.HasBegun);
        play.NewGame();
        Assert.Equal("Select your starting position.", Play.Text("ScreenNote/widget/label"));
        Assert.Equal(0, Map.DayNo);
    }

    [Fact]
    public void WithoutATileThePlayerIsDefeatedAndRestartKeepsTheSettings()
    {
        // The settings toggled here must survive the restart below, as the map size and religion
        // count checks show.
        Play play = new Play().Do("click ToggleSettings", "click ToggleMapSize", "click ToggleCPUPlayers");
        StartWorld(play);
        // Only the player's tiles are released; the CPU religions remain and the player must still
        // be defeated.
        foreach (MapTile tile in Religions.GetReligionTiles(1).ToList()) tile.ReleaseReligion();
        play.Do("wait 3");
        Assert.True(Play.IsActive("defeat"));
        Assert.False(Play.IsActive("victory"));

        play.Do("click Restart", "wait 2", "click StartInfoClosed", "wait 1");
        Assert.Equal("Select your starting position.", Play.Text("ScreenNote/widget/label"));
        Assert.Equal(new MapModel(4).hexTiles, Map.MapTiles.Count);
        Assert.Equal(5, Religions.ReligionsCount);
        Assert.DoesNotContain("Exception", play.Output.ToString());
    }

    [Fact]
    public void WhenNoCpuReligionHasATileVictoryShowsTheScoreAndReturnToMenuGoesBack()
    {
        Play play = StartWorld();
        // Every tile of religions above 1 is released; the player's tiles stay, so victory is
        // expected.
        foreach (MapTile tile in Map.MapTiles.Where(t => t.ReligionId > 1)) tile.ReleaseReligion();
        play.Do("wait 3");
        Assert.True(Play.IsActive("victory"));
        Assert.False(Play.IsActive("defeat"));
        Assert.True(GameManager.Instance.Score.FinalScore > 0);
        // The score label must show the same final score, which must be above zero.
        Assert.Equal("Score: " + GameManager.Instance.Score.FinalScore, Play.Text("scoreLabel"));

        play.Do("click ReturnToMenu", "wait 1");
        Assert.True(Play.IsActive("StartGame"));
        Assert.DoesNotContain("Exception", play.Output.ToString());
    }
}

// The CPU players' jobs as a player meets them (host commands): each CPU religion acts over the days at its
// difficulty, and one can lose all its tiles to the player's weapon.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AITests
{
    static ReligionsManager Religions { get { return GameManager.Instance.ReligionsManager; } }

    /// <summary>The info log's entries in a religion's colour: the actions of its turns.</summary>
    static List<string> Log(int religion)
    {
        return Engine.SceneObjects.Select(go => go.GetComponent<LogItem>()).Where(i => i != null).Select(i => i.GetComponentsInChildren<UILabel>().First())
            .Where(l => l.color == MapColors.GetColorForReligion(religion, 1)).Select(l => l.text).ToList();
    }

    [Fact]
    public void EachCpuReligionActsOverTheDaysAtItsDifficultyAndCanLoseAllItsTiles()
    {
        Play play = null;
        foreach (int cpus in new[] { 3, 2, 1 })
        {
            // The first CPU hard, the second easy, the third as the settings hold it.
            play = new Play().Do("click ToggleSettings", "slide cpu1Slider 1", "slide cpu2Slider 0");
            while (GameManager.Instance.DifficultySettings.CPUPlayers != cpus) play.Do("click ToggleCPUPlayers");
            play.NewGame();
            MapTile start = WorldTests.InView(play, t => !t.IsWater() && t.ReligionId == 0 && WorldTests.Map.MapTiles.All(o => o.ReligionId < 2 || (o.Position - t.Position).magnitude > 60f));
            play.Do("tap " + start.ID, "click Accept", "slide timeSlider 1");
            int[] cpu = Enumerable.Range(2, cpus).ToArray();
            Dictionary<int, int> firstDay = new Dictionary<int, int>();
            for (int i = 0; i < 40 && (firstDay.Count < cpus || !cpu.Any(r => Religions.GetReligionTiles(r).Any(t => t.Building != null))); i++)
            {
                play.Do("wait 1");
                foreach (int r in cpu.Where(r => !firstDay.ContainsKey(r) && Log(r).Count > 0)) firstDay[r] = WorldTests.Map.DayNo;
            }
            // Each CPU's turns bring its tree items or buildings, paid for, into play.
            Assert.All(cpu, r => Assert.Contains(Log(r), l => l == "Parameters expanded" || l.StartsWith("Expanding") || l == "Strengthening territory" || l.StartsWith("Upgraded")));
            Assert.Contains(cpu, r => Religions.GetReligionTiles(r).Any(t => t.Building != null) && Religions.GetReligionGold(r) < 110);
            Assert.Equal(1f, ((CpuController)Religions.GetPlayer(2).Controller).DifficultyLevel);
            if (cpus > 1) Assert.True(firstDay[3] > firstDay[2], "the easy CPU acts later: day " + firstDay[3] + " against " + firstDay[2]);
        }
        // With one CPU, a plague on the middle of its land takes all its tiles: the player wins.
        play.Do("click categoryButton", "wait 1", "click WEAPONS", "wait 1", "click PLAGUE/Buy", "wait 1");
        HashSet<MapTile> land = Religions.GetReligionTiles(2);
        MapTile centre = land.OrderBy(t => land.Max(o => (o.Position - t.Position).magnitude)).First();
        play.Do("tap " + WorldTests.InView(play, t => t == centre).ID, "click Accept");
        for (int i = 0; i < 20 && !Play.IsActive("victory"); i++) play.Do("wait 1");
        Assert.Equal(0, Religions.GetReligionTilesCount(2));
        Assert.True(Play.IsActive("victory"));
    }
}

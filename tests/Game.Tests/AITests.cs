// The CPU players' jobs as a player meets them (host commands): each CPU religion acts over the days at its
// difficulty, and one can lose all its tiles to the player's weapon; then the rules the AI acts by.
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
        return Play.Log().Where(l => l.color == MapColors.GetColorForReligion(religion, 1)).Select(l => l.text).ToList();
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
            WorldTests.StartWorld(play, FarFromCpus).Do("slide timeSlider 1");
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
        // With one CPU, plagues on the middle of its land (a larger land takes more than one) take all its tiles: the player wins.
        for (int strike = 0; strike < 4 && Religions.GetReligionTilesCount(2) > 0; strike++)
        {
            GameManager.Instance.Player.Controller.Religion.Gold += 100;
            BuildingsTests.Buy(play.Do("wait 1"), "WEAPONS", "PLAGUE");
            HashSet<MapTile> land = Religions.GetReligionTiles(2);
            MapTile centre = land.OrderBy(t => land.Max(o => (o.Position - t.Position).magnitude)).First();
            play.Do("tap " + WorldTests.InView(play, t => t == centre).ID, "click Accept");
            play.Until(() => Play.IsActive("victory"), 10);
        }
        Assert.Equal(0, Religions.GetReligionTilesCount(2));
        Assert.True(Play.IsActive("victory"));
    }

    /// <summary>Away from the CPU religions, so that the days go on.</summary>
    internal static bool FarFromCpus(MapTile tile)
    {
        return WorldTests.Map.MapTiles.All(o => o.ReligionId < 2 || (o.Position - tile.Position).magnitude > 60f);
    }

    [Fact]
    public void ABorderingReligionIsAThreatOnceTheMapIsBuiltAndTheThreatTasksAttackDefendAndStrike()
    {
        Play play = WorldTests.StartWorld(null, t => t.GetNeighbours().Any(n => n.ReligionId > 1));
        MapTile start = Religions.GetReligionTiles(1).Single();
        InfluenceMapCreator creator = new InfluenceMapCreator();
        // Each request is built anew, and the map is given only then.
        for (int request = 0; request < 2; request++)
        {
            creator.BuildReligionInfluenceMap(1, 0.5f);
            Assert.False(creator.HasFinished());
            Assert.Null(creator.GetBuildedMap());
            play.Do("wait 1");
            Assert.True(creator.HasFinished());
            Assert.True(creator.IsReligionThreatened());
            Assert.Contains(creator.GetThreatenedTiles(), t => t.ReligionId > 1);
            Assert.True(creator.GetBuildedMap().InfluenceValues[start.ID] > 0);
        }

        // On the threatened start tile, without income: an attack expands, a defence upgrades, the dearest weapon within the gold strikes the enemy's expansion.
        AController controller = GameManager.Instance.Player.Controller;
        controller.Religion.GoldMultiplier = 0f;
        HashSet<MapTile> threatened = new HashSet<MapTile> { start };
        Action<AITask, int> run = (task, gold) => { controller.Religion.Gold = gold; Assert.True(task.ProcessTask()); play.Do("wait 2"); };
        run(new AttackTask(controller) { boarderTiles = threatened, threatenedTiles = threatened }, 60);
        Assert.Equal("Medium Radial", start.Building.Name);
        Assert.Equal(10, controller.Religion.Gold);
        run(new DefendTask(controller) { boarderTiles = threatened, threatenedTiles = threatened }, 100);
        Assert.Equal(1, start.BuildingLevel);
        Assert.Equal(20, controller.Religion.Gold);
        int rival = Enumerable.Range(2, Religions.ReligionsCount - 2).OrderBy(Religions.GetReligionTilesCount).Last();
        MapTile enemy = Religions.GetReligionTiles(rival).OrderBy(t => (t.Position - start.Position).magnitude).Last();
        new BuildBuildingAction(Religions.GetPlayer(enemy.ReligionId), WorldTests.Radial(), enemy).process();
        run(new WeaponTask(controller) { closestEnemyReligionId = enemy.ReligionId }, 70);
        Assert.Contains("Performing attack.", Log(1));
        Assert.Equal(10, controller.Religion.Gold);
    }

    [Fact]
    public void InfluenceOfEitherSignWeakensWithEachTileItSpreads()
    {
        new Play().NewGame();
        MapTile tile = WorldTests.Map.MapTiles.First(t => t.GetNeighbours().All(n => n.Population.population > 0 && n.GetNeighbours().All(m => m.Population.population > 0)));
        foreach (float value in new[] { 4f, -4f })
        {
            InfluenceMapCreator creator = new InfluenceMapCreator();
            HashSet<MapTile> visited = new HashSet<MapTile> { tile };
            creator.SpreadInfluence(ref visited, tile, value, 0.5f, 2, false);
            // Half the value on the tiles next to it, a quarter on the tiles one further.
            float[] influence = creator.GetBuildedMap().InfluenceValues;
            Assert.Equal(new[] { value / 4, value / 2 }, visited.Where(t => t != tile).Select(t => influence[t.ID]).Distinct().OrderBy(Math.Abs));
        }
    }

    [Fact]
    public void TilesAndBuildingsThatCompareEqualSortWithoutFault()
    {
        new Play().NewGame();
        // Most tiles share a strength of 0 and many a wealth; a building stands twice in its list.
        HashSet<MapTile> tiles = new HashSet<MapTile>(WorldTests.Map.MapTiles);
        Assert.Equal(tiles.Select(t => t.ReligionStrength).OrderBy(v => v), tiles.SortByStrengthAscending().Select(t => t.ReligionStrength));
        Assert.Equal(tiles.Select(t => t.Population.wealth).OrderBy(v => v), tiles.SortByWealthAscending().Select(t => t.Population.wealth));
        Assert.Equal(tiles.Count, tiles.SortByPopulationAscending().Count);
        List<BuildingModel> buildings = BuildingsManager.Instance.GetBuildingModelsWithParam(Params.IDS.RELIGION);
        buildings.AddRange(buildings.ToList());
        Assert.Equal(buildings.Select(b => b.GetCost()).OrderByDescending(c => c), buildings.SortByCost().Select(b => b.GetCost()));
        Assert.Equal(buildings.Count, buildings.SortByUpgradesCost().Count);
    }

    [Fact]
    public void DevelopExpandsFirstThenBuildsAndUpgradesPayingOnceButBuysTreeItemsBeforeAll()
    {
        // The player's religion run by the AI's development rules, without income: gold moves only by what is paid.
        Play play = WorldTests.StartWorld(null, t => t.GetNeighbours().Any(n => !n.IsWater() && n.ReligionId == 0) && FarFromCpus(t));
        AController controller = GameManager.Instance.Player.Controller;
        Religion religion = controller.Religion;
        MapTile start = religion.TakenTiles.Single();
        religion.GoldMultiplier = 0f;
        religion.GodTokens = 0;
        Action<AITask, int> run = (task, gold) => { religion.Gold = gold; task.ProcessTask(); play.Do("wait 2"); };

        // One tile, no building: the radial expansion is forced.
        run(new AITaskDevelop(controller), 60);
        Assert.Equal("Medium Radial", start.Building.Name);
        Assert.Equal(10, religion.Gold);
        play.Until(() => religion.TakenTiles.Count >= 2, 20);

        // A religion building: the best within the gold, on a free border tile, paid once.
        run(new AITaskDevelopReligion(controller), 45);
        MapTile temple = religion.TakenTiles.Single(t => t.Building != null && t.Building.Name == "Temple");
        Assert.Equal(5, religion.Gold);

        // Under half the buildings' levels reached: the cheapest affordable upgrade.
        run(new AITaskDevelop(controller), 100);
        Assert.Equal(1, temple.BuildingLevel);
        Assert.Equal(0, start.BuildingLevel);
        Assert.Equal(40, religion.Gold);
        Assert.Contains("Upgraded Temple", Log(1));

        // God tokens: a tree item is bought before any building or upgrade.
        religion.GodTokens = 10;
        run(new AITaskDevelop(controller), 100);
        Assert.Contains("Parameters expanded", Log(1));
        Assert.True(religion.GodTokens < 10);
        Assert.Equal(1, temple.BuildingLevel);
        Assert.Equal(0, start.BuildingLevel);
        Assert.Equal(2, religion.Buildings.Count);
    }
}

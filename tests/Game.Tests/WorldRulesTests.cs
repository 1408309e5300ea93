// The rules the living world rests on, run on a generated globe before the days begin (nothing else moves the
// tiles meanwhile): spread and capture, gold income, saving and loading, the end of the game, and the
// generation, expansion and god token bookkeeping mended here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldRulesTests
{
    static WorldMap Map { get { return WorldTests.Map; } }
    static ReligionsManager Religions { get { return WorldTests.Religions; } }

    /// <summary>
    /// Unowned, populated land: the only tiles a religion is seeded on or pushed into here.
    /// </summary>
    static bool Free(MapTile _tile) { return !_tile.IsWater() && _tile.ReligionId == 0 && _tile.Population.population > 0; }

    /// <summary>
    /// One day for a single tile, with calculations first and then the state switch; other tiles
    /// stay still, so results depend on this tile's neighbours alone.
    /// </summary>
    static void Day(MapTile _tile)
    {
        _tile.PerformCalculations(Religions);
        _tile.SwitchState();
    }

    [Fact]
    public void ATileIsTakenWhenAnExpansionPushesItOrTwoReligionsContestIt()
    {
        new Play().NewGame();
        // Beside one religion only a tile holds, until an expansion of that religion pushes it: then that religion holds it.
        MapTile pushed = Map.MapTiles.First(t => Free(t) && t.GetNeighbours().All(n => n.ReligionId == 0) && t.GetNeighbours().Any(Free));
        // A weak seed of religion 1 on one free neighbour: on its own it must not take the tile
        // within a day.
        pushed.GetNeighbours().First(Free).InitializeReligion(1, 0.05f, 0.05f);
        Day(pushed);
        Assert.Equal(0, pushed.ReligionId);
        // A local boost for religion 1 stands for an expansion pushing the tile, and one more day
        // must hand the tile over.
        pushed.AddLocalBoost(1, 1f);
        Day(pushed);
        Assert.Equal(1, pushed.ReligionId);
        Assert.True(pushed.ReligionStrength > 0f);
        Assert.Contains(pushed, Religions.GetReligionTiles(1));

        // Between two religions a tile weakens day by day until one of them takes it.
        MapTile contested = Map.MapTiles.First(t => Free(t) && t.GetNeighbours().All(n => n.ReligionId == 0) && t.GetNeighbours().Count(Free) >= 2);
        List<MapTile> around = contested.GetNeighbours().Where(Free).ToList();
        // Two neighbours get equal weak seeds of different religions, so neither wins at once and
        // the tile's strength is expected to drop first.
        around[0].InitializeReligion(1, 0.05f, 0.05f);
        around[1].InitializeReligion(2, 0.05f, 0.05f);
        float strength = contested.ReligionStrength;
        Day(contested);
        Assert.True(contested.ReligionStrength < strength);
        // Capped at 5000 days so that a tile nobody takes fails the assertion below instead of
        // looping forever.
        for (int day = 0; day < 5000 && contested.ReligionId == 0; day++) Day(contested);
        Assert.Contains(contested.ReligionId, new[] { 1, 2 });
        Assert.Contains(contested, Religions.GetReligionTiles(contested.ReligionId));
    }

    [Fact]
    public void TilesYieldGoldToTheirReligionInWholeCoins()
    {
        new Play().NewGame();
        // The richest free tile by wealth times population, so 30 days of tribute surely add up to
        // more than one coin.
        MapTile tile = Map.MapTiles.Where(Free).OrderByDescending(t => t.Population.wealth * t.Population.population).First();
        tile.InitializeReligion(1, 0.05f, 0.05f);
        Religions.SetReligionProperties(1, new ReligionData { tribute = 5f });
        float earned = 0f;
        for (int day = 0; day < 30; day++)
        {
            Day(tile);
            earned += tile.deltaGold;
            // The religion's gold is credited during this update while each tile's share stays
            // fractional, so the whole coins must match the summed fractions.
            Religions.UpdateReligions();
        }
        Assert.True(earned > 1f);
        // The gold above 110 must equal the whole part of the earnings: 12.7 earned gives 12. The
        // ±0.001 band absorbs float error near a whole number, so 12.9996 accepts 12 or 13.
        Assert.InRange(Religions.GetReligionGold(1) - 110, (int)(earned - 0.001f), (int)(earned + 0.001f));
    }

    [Fact]
    public void ATileAndTheReligionsComeBackAsSaved()
    {
        new Play().NewGame();
        // A tile held by a religion other than 1.
        MapTile tile = Map.MapTiles.First(t => t.ReligionId > 1);
        int religion = tile.ReligionId;
        float strength = tile.ReligionStrength, population = tile.Population.population, wealth = tile.Population.wealth;
        tile.Save();
        // Releasing and zeroing wealth after Save means the asserts pass only if Load really
        // restores the saved values.
        tile.ReleaseReligion();
        tile.Population.wealth = 0f;
        tile.Load(tile.ID);
        Assert.Equal(religion, tile.ReligionId);
        Assert.Equal(strength, tile.ReligionStrength);
        Assert.Equal(population, tile.Population.population);
        Assert.Equal(wealth, tile.Population.wealth);

        Religions.SetReligionProperties(2, new ReligionData { strength = 0.3f, knowledge = 0.2f, tribute = 0.1f, happiness = 0.4f, publicity = 0.5f });
        Religions.RemoveReligionGold(2, 7);
        Religions.Save();
        // A fresh manager filled only from the saved data, compared property by property, gold and
        // tokens included, for every religion.
        ReligionsManager loaded = new ReligionsManager(new List<int>());
        loaded.Load(TreeViewController.Instance);
        for (int i = 0; i < Religions.ReligionsCount; i++)
        {
            Assert.Equal(
                new[] { Religions.GetReligionStrength(i), Religions.GetReligionExpansion(i), Religions.GetReligionKnowledge(i), Religions.GetReligionTribute(i), Religions.GetReligionHappiness(i), Religions.GetReligionPublicity(i), Religions.GetReligionGold(i), Religions.GetReligionTokens(i) },
                new[] { loaded.GetReligionStrength(i), loaded.GetReligionExpansion(i), loaded.GetReligionKnowledge(i), loaded.GetReligionTribute(i), loaded.GetReligionHappiness(i), loaded.GetReligionPublicity(i), loaded.GetReligionGold(i), loaded.GetReligionTokens(i) });
        }
    }

    [Fact]
    public void APlayerWithoutATileLosesEvenWhenTheCpuReligionsAreGoneToo()
    {
        Play play = WorldTests.StartWorld();
        // Every religion, the player's included, loses its tiles; the player must still lose
        // rather than win.
        foreach (MapTile tile in Map.MapTiles.Where(t => t.ReligionId > 0)) tile.ReleaseReligion();
        play.Do("wait 3");
        Assert.True(Play.IsActive("defeat"));
        Assert.False(Play.IsActive("victory"));
    }

    [Fact]
    public void StartTilesPickedFromTheWholeMapLeaveTheMapWhole()
    {
        new Play().NewGame();
        WorldMap map = Map;
        int count = map.MapTiles.Count;
        // Only one start tile is given for three religions, so the rest are picked from the whole
        // map, which must keep its tile count.
        Generator.GenerateReligions(ref map, 3, new List<MapTile> { map.MapTiles.First(Free) });
        Assert.Equal(count, map.MapTiles.Count);
    }

    [Fact]
    public void StartTilesPickedFromTheWholeMapAreLand()
    {
        new Play().NewGame();
        WorldMap map = Map;
        // Land only at three tiles far apart on the equator, the first of them the one strong tile.
        List<MapTile> land = new[] { 0f, 2.1f, 4.2f }.Select(a => map.MapTiles.OrderBy(t => (t.Position - new Vector3((float)Math.Cos(a), 0f, (float)Math.Sin(a)) * 100f).magnitude).First()).ToList();
        foreach (MapTile tile in map.MapTiles) SceneSetup.Get<HexTile>(tile, "globeTile").terrainType = land.Contains(tile) ? TerrainType.LAND : TerrainType.WATER;
        Generator.GenerateReligions(ref map, 3, new List<MapTile> { land[0] });
        // The three generated religions take ids 2 to 4, and each must land on one of the three
        // land tiles.
        Assert.Equal(new[] { 2, 3, 4 }, land.Select(t => t.ReligionId).OrderBy(i => i));
    }

    [Fact]
    public void TheLandJoinedToTheHighestLandTileStaysWhenTheFirstTileIsWaterAboveIt()
    {
        new Play().NewGame();
        WorldMap map = Map;
        // The first tile lies on the equator: water there and over the whole north, land only in the south.
        foreach (MapTile tile in map.MapTiles.Where(t => t.Position.y > -30f)) tile.WaterFill(1);
        Generator.GenerateTerrainData(ref map, new TerrainGenerationData(0, 0, 0));
        Assert.Contains(map.MapTiles, t => !t.IsWater());
    }

    [Fact]
    public void APathOverLandIsTheShortestAroundTheWater()
    {
        new Play().NewGame();
        // The least length over land from one tile to each other, neighbour by neighbour.
        MapTile start = Map.MapTiles.First(t => !t.IsWater());
        // Shortest land distances by label correction: a tile is queued again whenever a shorter
        // length reaches it, so the map stays correct even though the queue is not ordered by
        // length.
        Dictionary<MapTile, float> least = new Dictionary<MapTile, float> { { start, 0f } };
        Queue<MapTile> open = new Queue<MapTile>(new[] { start });
        while (open.Count > 0)
        {
            MapTile tile = open.Dequeue();
            foreach (MapTile next in tile.GetNeighbours().Where(n => !n.IsWater()))
            {
                float length = least[tile] + (next.Position - tile.Position).magnitude;
                if (!least.ContainsKey(next) || length < least[next]) { least[next] = length; open.Enqueue(next); }
            }
        }
        // The five farthest reachable tiles, where a wrong path is most likely to show.
        foreach (MapTile end in least.Keys.OrderByDescending(t => least[t]).Take(5))
        {
            List<MapTile> path = WorldPathSearch.GetShortestPath(start, end);
            Assert.Equal(end, path.Last());
            // The path's length is the sum of its consecutive steps and must match the least
            // length within 0.01.
            Assert.Equal(least[end], path.Zip(path.Skip(1), (a, b) => (b.Position - a.Position).magnitude).Sum(), 0.01f);
        }
    }

    [Fact]
    public void AnEndedExpansionGoesWithItsBuildingAndLeavesTheOthers()
    {
        new Play().NewGame();
        MapTile tile = Map.MapTiles.First(Free);
        tile.InitializeReligion(1, 0.05f, 0.05f);
        // The building adds its own expansion alongside the natural ones, so the count below
        // includes it.
        new BuildBuildingAction(GameManager.Instance.Player, WorldTests.Radial(), tile).process();
        List<AExpansion> expansions = SceneSetup.Get<List<AExpansion>>(Map.ExpansionManager, "expansions");
        int count = expansions.Count;

        tile.ReleaseReligion();
        // Releasing the religion ends the building's expansion at the next update, removing both
        // the building and exactly that one expansion.
        Map.ExpansionManager.Update();
        Assert.Null(tile.Building);
        Assert.Equal(count - 1, expansions.Count);
        Assert.All(expansions, e => Assert.IsType<NaturalExpansion>(e));
    }

    [Fact]
    public void ResetTakesEveryGodTokenAway()
    {
        new Play().NewGame();
        for (int i = 0; i < 4; i++) GameManager.Instance.GodTokensManager.SpawnToken();
        GameManager.Instance.GodTokensManager.Reset();
        Assert.DoesNotContain(Engine.SceneObjects, go => go.GetComponent<GodToken>() != null && go.activeSelf);
    }

    [Fact]
    public void NoGodTokenSpawnsWhenNoLandIsFree()
    {
        new Play().NewGame();
        // All land held by religion 2 leaves no tile a token could spawn on.
        foreach (MapTile tile in Map.MapTiles.Where(t => !t.IsWater())) tile.InitializeReligion(2, 1f, 1f);
        // The search for free land ends, on a thread of its own so that a search without end fails the test.
        System.Threading.Thread spawn = new System.Threading.Thread(GameManager.Instance.GodTokensManager.SpawnToken) { IsBackground = true };
        spawn.Start();
        // Ten seconds for the spawn to give up; a search that never ends leaves the thread running
        // and the assert fails.
        Assert.True(spawn.Join(10000));
        Assert.DoesNotContain(Engine.SceneObjects, go => go.GetComponent<GodToken>() != null && go.activeSelf);
    }
}

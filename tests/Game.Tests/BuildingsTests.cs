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
    static List<AExpansion> Expansions { get { return SceneSetup.Get<List<AExpansion>>(Map.ExpansionManager, "expansions"); } }

    /// <summary>Opens a category of the buildings menu and buys the named building or weapon there.</summary>
    internal static Play Buy(Play play, string category, string building)
    {
        if (SceneSetup.Get<TweenPosition>(BuildingsManager.Instance, "categoriesTween").transform.localPosition.y == 50f) play.Do("click categoryButton", "wait 1");
        return play.Do("click " + category, "wait 1", "click " + building + "/Buy", "wait 1");
    }

    /// <summary>A free tile of the player's, lit for the choice: the world's last step may have turned a tile the player's after the choice began.</summary>
    static MapTile Free(Play play) { return WorldTests.InView(play, t => t.ReligionId == 1 && t.IsTilePossibleToPlace(1) && Host.Lit(t)); }

    /// <summary>A started world, far from the CPU religions (so that no CPU reaches its first tiles soon), with the expansion placed and gold to spend.</summary>
    static Play Rich()
    {
        Play play = WorldTests.StartWorld(null, t => Map.MapTiles.All(o => o.ReligionId < 2 || (o.Position - t.Position).magnitude > 120f)).Do("wait 2");
        GameManager.Instance.ExpansionPlaced = true;
        GameManager.Instance.Player.Controller.Religion.Gold += 1000;
        return play.Do("wait 1");
    }

    /// <summary>A building bought from the menu, and a free tile of the player's for it.</summary>
    static MapTile Choose(Play play, string category, string building)
    {
        // A free tile of the player's that a tap reaches, lit when the placement begins: a new player's one tile may
        // carry the radial, whose expansion brings the next, and a god token may come over the one free tile while the
        // menu is open (it stays while the placement pauses the game): the player cancels and buys again once it has gone.
        Func<MapTile, bool> free = t => t.ReligionId == 1 && t.IsTilePossibleToPlace(1) && WorldTests.Tappable(t);
        for (int i = 0; i < 3 && !Map.MapTiles.Any(t => free(t) && Host.Lit(t)); i++)
            Buy(play.Do(i > 0 ? "click CancelOperation" : "wait 1").Until(() => Map.MapTiles.Any(free)), category, building);
        return Free(play);
    }

    /// <summary>A Temple bought from the menu and built on a free tile of the player's.</summary>
    static MapTile Temple(Play play)
    {
        MapTile tile = Choose(play, "BUILDINGS", "TEMPLE");
        play.Do("tap " + tile.ID, "click Accept");
        play.Until(() => tile.Building != null && !tile.Building.isBeingBuild);
        return tile;
    }

    [Fact]
    public void ARadialExpansionThenATempleAreBuiltAndPaidFor()
    {
        // Away from the CPU religions: a CPU near the start may take the player's new tiles while the temple is chosen.
        Play play = WorldTests.StartWorld(null, AITests.FarFromCpus).Do("wait 2", "click categoryButton", "wait 1", "click BUILDINGS", "wait 1");
        Assert.Equal("Build the expansion first", Play.Find<UILabel>("GUIPopup/mainTween/textLabel").text);
        play.Do("click OK", "wait 1");

        int gold = Religions.GetReligionGold(1);
        MapTile tile = Choose(play, "EXPANSIONS", "MEDIUM RADIAL");
        play.Do("tap " + tile.ID, "click Accept");
        play.Until(() => tile.Building != null);
        Assert.Equal("Medium Radial", tile.Building.Name);
        Assert.True(tile.Building.BuildingExpansion is RadialExpansion && Expansions.Contains(tile.Building.BuildingExpansion));
        Assert.True(Religions.GetReligionGold(1) < gold - 50 + 10);

        gold = Religions.GetReligionGold(1);
        MapTile temple = Temple(play);
        Assert.Equal("Temple", temple.Building.Name);
        Assert.True(Religions.GetReligionGold(1) < gold - 40 + 10);
    }

    [Fact]
    public void ADirectionalExpansionAsksForADestinationOutsideTheTerritory()
    {
        Play play = Rich();
        MapTile start = Choose(play, "EXPANSIONS", "PILGRIM ROAD");
        play.Do("tap " + start.ID, "wait 1");
        Assert.Equal("CHOOSE\nA DESTINATION TILE.", Play.Find<UILabel>("BuildingPreview/tween/extraNote").text);
        HashSet<MapTile> area = new HashSet<MapTile>();
        WorldMap.GetMapAreaOtherThanReligion(ref area, start, 6, 1);
        MapTile end = WorldTests.InView(play, area.Contains);
        play.Do("tap " + end.ID);
        play.Until(() => start.Building != null);
        DirectionalExpansion road = (DirectionalExpansion)start.Building.BuildingExpansion;
        Assert.Same(end, road.EndTile);
    }

    [Fact]
    public void TappingABuildingOpensItsUpgradesAndBuyingRaisesItsLevel()
    {
        Play play = Rich();
        MapTile tile = Temple(play);
        play.Do("tap " + tile.ID, "wait 1");
        Assert.Equal("Temple", Play.Find<UILabel>("BuildingUpgradeViewer/showTween/buildingName").text);
        play.Do("click CancelUpgrade", "wait 2");
        Assert.IsType<IdleActionState>(SceneSetup.Get<ABaseActionState>(GameManager.Instance.ActionsStateMachine, "currentState"));
        Assert.Equal(0, tile.BuildingLevel);

        int gold = Religions.GetReligionGold(1);
        // Back in the idle state once the camera has returned; the new level then rises for a second.
        play.Do("tap " + tile.ID, "wait 1", "click BuildingUpgradeItemView(Clone)/Buy", "wait 0.6");
        for (int i = 0; i < 50 && tile.BuildingLevel == 0; i++) play.Do("wait 0.1");
        Assert.Equal(1, tile.BuildingLevel);
        Assert.True(Religions.GetReligionGold(1) < gold - 60 + 10);
        Assert.Contains(Play.Log(), l => l.text == "Strengthening territory");
        Assert.Contains(Play.Log(), l => l.text == "Upgraded Temple");

        // Opened while it rises, held there by the pause: the refresh keeps the next level waiting for the upgrade.
        play.Do("tap " + tile.ID, "click Pause", "wait 2");
        Assert.True(tile.Building.isBeingBuild);
        Assert.Equal("Wait for\nupgrade", Play.Text("BuildingUpgradeItemView(Clone)/statusInfo"));
    }

    [Fact]
    public void EachWeaponIsPlacedAcceptedAndStrikesItsArea()
    {
        // Each strike falls where 12 CPU tiles lie within three tiles, so that the armageddon, which takes each tile
        // of its area by chance, takes one, and the CPU lands, grown again between the strikes, keep the game going.
        Play play = Rich().Do("slide timeSlider 1");
        Func<MapTile, bool> thick = t =>
        {
            HashSet<MapTile> area = new HashSet<MapTile> { t };
            if (t.ReligionId > 1) WorldMap.GetMapArea(ref area, t, 3);
            return area.Count(o => o.ReligionId > 1) >= 12;
        };
        List<WeaponAttack> attacks = SceneSetup.Get<List<WeaponAttack>>(GameManager.Instance.AttacksManager, "attacks");
        foreach (string weapon in new[] { "BOMB", "PLAGUE", "FIRESTORM", "ARMAGEDDON" })
        {
            play.Until(() => Map.MapTiles.Any(thick));
            // A view switch before a tile is picked keeps the placement going.
            Buy(play, "WEAPONS", weapon).Do("click ShowTerrain", "click ShowReligions");
            int destroyed = GameManager.Instance.Score.DestroyedTiles;
            play.Do("tap " + WorldTests.InView(play, thick).ID, "click Accept");
            play.Until(() => attacks.Count > 0);
            play.Until(() => attacks.Count == 0);
            Assert.True(GameManager.Instance.Score.DestroyedTiles > destroyed, weapon);
        }
        Assert.Contains(Play.Log(), l => l.text == "Performing attack.");
    }

    [Fact]
    public void ABombedBuildingLeavesACoinThatHoldingSendsToThePiggybank()
    {
        Play play = Rich();
        MapTile target = WorldTests.InView(play, t => t.ReligionId > 1 && !t.ContainsBuilding());
        target.AddBuilding(BuildingsManager.Instance.GetBuildingModel(2));
        Buy(play, "WEAPONS", "BOMB").Do("tap " + target.ID, "click Accept");
        play.Until(() => Play.IsActive("Coin(Clone)"));
        Assert.True(target.IsBuildingDestroyed());
        Coin coin = Play.Find<Coin>("Coin(Clone)");
        int gold = Religions.GetReligionGold(1);
        play.Do("tap Coin(Clone)", "wait 3");
        // A day's income may come in beside the coin's gold.
        Assert.True(Religions.GetReligionGold(1) >= gold + coin.Gold);
    }

    /// <summary>A Medium Radial built at full speed, until its expansion has ended; its area is returned.</summary>
    static List<MapTile> Territory(Play play, out MapTile tile, out AExpansion radial)
    {
        MapTile start = tile = Choose(play, "EXPANSIONS", "MEDIUM RADIAL");
        play.Do("tap " + tile.ID, "click Accept", "slide timeSlider 1");
        play.Until(() => start.Building != null);
        AExpansion expansion = radial = tile.Building.BuildingExpansion;
        List<MapTile> area = SceneSetup.Get<List<MapTile>>(radial, "influencedTiles");
        play.Until(() => !Expansions.Contains(expansion));
        return area;
    }

    [Fact]
    public void ARadialExpansionWinsEveryTileOfItsAreaThenEnds()
    {
        MapTile tile;
        AExpansion radial;
        List<MapTile> area = Territory(Rich(), out tile, out radial);
        Assert.NotEmpty(area);
        Assert.DoesNotContain(radial, Expansions);
        // The expansion's end takes its building with it.
        Assert.Null(tile.Building);
        Assert.All(area, t => Assert.Equal(1, t.ReligionId));

        // A building of size three then stands on two neighbours, each with the same boost.
        tile = Map.MapTiles.First(t => t.ReligionId == 1 && t.IsTilePossibleToPlace(3));
        BuildingModel model = WorldTests.Radial();
        SceneSetup.Set(model, "size", 3);
        tile.AddBuilding(model);
        List<MapTile> tiles = tile.Building.AssignedTiles;
        Assert.Equal(3, tiles.Count);
        Assert.All(tiles, t => Assert.True(t.IsNeighbourOf(tile) || t == tile));
        Assert.All(tiles, t => Assert.Equal(0.5f, t.BuildingExpansionStrength, 3));
    }

    [Fact]
    public void ABuildingOfTwoTilesTakesAFreeNeighbourAndOneOfSixNoneBesideABuilding()
    {
        new Play().NewGame();
        // A tile whose neighbours, and theirs, are the player's free land.
        MapTile tile = Map.MapTiles.First(t => t.GetNeighbours().All(n => n.GetNeighbours().All(o => !o.IsWater() && o.ReligionId == 0)));
        foreach (MapTile o in tile.GetNeighbours().SelectMany(n => n.GetNeighbours()).Distinct()) o.InitializeReligion(1, 0.05f, 0.05f);
        BuildingModel model = WorldTests.Radial();
        SceneSetup.Set(model, "size", 2);
        tile.AddBuilding(model);
        MapTile second = tile.Building.AssignedTiles.Last();
        Assert.Equal(2, tile.Building.AssignedTiles.Count);
        Assert.True(second.IsNeighbourOf(tile));
        Assert.False(tile.GetNeighbours().First(n => !n.ContainsBuilding()).IsTilePossibleToPlace(6));

        // Once it is gone, a building on its second tile boosts that tile alone.
        tile.DestroyBuildings(false);
        second.AddBuilding(WorldTests.Radial());
        Assert.Equal(0.5f, second.BuildingExpansionStrength, 3);
        Assert.Equal(0f, tile.BuildingExpansionStrength);
    }

    [Fact]
    public void PlacementRefusesATakenTileAndACancelStopsThePreview()
    {
        Play play = Rich();
        MapTile tile;
        AExpansion radial;
        Territory(play, out tile, out radial);
        MapTile temple = Temple(play.Do("slide timeSlider 0"));
        int gold = Religions.GetReligionGold(1);
        Buy(play, "BUILDINGS", "MARKET").Do("tap " + temple.ID, "wait 1");
        Assert.Equal("You can place only 1 element per tile", Play.Find<UILabel>("GUIPopup/mainTween/textLabel").text);
        play.Do("click OK", "click CancelOperation", "wait 2");
        Assert.True(Religions.GetReligionGold(1) >= gold);

        tile = Choose(play, "EXPANSIONS", "MEDIUM RADIAL");
        play.Do("tap " + tile.ID, "wait 1");
        Job preview = SceneSetup.Get<Job>(SceneSetup.Get<ABaseActionState>(GameManager.Instance.ActionsStateMachine, "currentState"), "showRadialArea");
        play.Do("click CancelOperation", "wait 1");
        Assert.False(SceneSetup.Get<bool>(preview, "running"));
        Assert.Null(tile.Building);
    }

    [Fact]
    public void CostsAndLevelsFollowTheTables()
    {
        Play play = Rich();
        BuildingModel temple = BuildingsManager.Instance.GetBuildingModel(2);
        Assert.Equal(90, temple.GetCost(9));
        Player player = GameManager.Instance.Player;
        MapTile tile = WorldTests.InView(play, t => t.ReligionId == 1 && t.IsTilePossibleToPlace(1));
        MapTile other = WorldTests.InView(play, t => t.ReligionId > 1 && !t.ContainsBuilding());

        // The action checks again when the turn resolves: not on another religion's tile, not without the gold.
        Assert.True(new BuildBuildingAction(player, temple, other).process());
        Assert.Null(other.Building);
        int gold = Religions.GetReligionGold(1);
        Religions.RemoveReligionGold(1, gold - 39);
        Assert.True(new BuildBuildingAction(player, temple, tile).process());
        Assert.Null(tile.Building);
        player.Controller.Religion.Gold = gold = 1000;
        new BuildBuildingAction(player, temple, tile).process();
        Assert.Equal(gold - 40, Religions.GetReligionGold(1));

        // An upgrade charges the level it reaches.
        new UpgradeBuildingAction(player, tile.Building, tile).process();
        Assert.Equal(1, tile.BuildingLevel);
        Assert.Equal(gold - 40 - 60, Religions.GetReligionGold(1));
    }

    [Fact]
    public void ANaturalExpansionCarriesItsFirstTilesReligionAlongItsPath()
    {
        new Play().NewGame();
        NaturalExpansion natural = Map.ExpansionManager.GetRandomNaturalExpansion();
        List<MapTile> path = SceneSetup.Get<List<MapTile>>(natural, "pathTiles");
        path[0].InitializeReligion(path[1].ReligionId == 1 ? 2 : 1, 1f, 1f);
        float boost = SceneSetup.Get<float>(path[1], "localBoost");
        natural.UpdateExpansion();
        Assert.True(SceneSetup.Get<float>(path[1], "localBoost") < boost);
    }
}

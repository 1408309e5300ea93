/*
 * Plays started games through the HUD and checks god tokens, the firewalls on religion borders,
 * the faith tree, statistics, the info log and the info popups. Started picks a start tile with
 * free land all round it and far from the CPU religions, so the player is not quickly lost.
 * Private fields are read through SceneSetup.Get, and tree nodes are reached by a path of child
 * indices from the tree view's root node. The two tree-rule tests build a CPU religion's tree with
 * CpuTree and buy items directly, without clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TokensTreeLogTests
{
    /// <summary>A new game whose start tile (free land all round it, away from the CPU religions, so that the game goes on) is accepted.</summary>
    static Play Started()
    {
        return WorldTests.StartWorld(null, t => t.GetNeighbours().All(n => !n.IsWater() && n.ReligionId == 0) && AITests.FarFromCpus(t));
    }

    /// <summary>On the globe's side that faces the camera, inside the screen.</summary>
    static bool InView(Vector3 position)
    {
        // A dot product above 0.5 between the two normalized directions means the point lies
        // within 60 degrees of the camera's direction from the origin, so it is on the facing side
        // of the globe. The 50-pixel margins keep a tap point clear of the screen edges.
        Vector3 p = Camera.main.WorldToScreenPoint(position);
        return Vector3.Dot(position.normalized, Camera.main.transform.position.normalized) > 0.5f
            && p.x > 50 && p.y > 50 && p.x < Screen.width - 50 && p.y < Screen.height - 50;
    }


    /// <summary>
    /// The tests compare this label before and after waits to tell whether a game day has passed.
    /// </summary>
    static string Day() => Engine.SceneObjects.First(g => g.name == "dayLabel").GetComponent<UILabel>().text;

    static TreeViewObject Node(params int[] path)
    {
        // Each index picks a child, so Node(0, 1) is the root's first child's second child and
        // Node() is the root itself.
        TreeViewObject node = SceneSetup.Get<TreeViewObject>(TreeViewController.Instance, "rootNode");
        foreach (int i in path) node = node.Children[i];
        return node;
    }

    [Fact]
    public void GodTokensAppearAndHoldingOneAddsAToken()
    {
        // A token in view with more than half of its time left, so that it is still there when tapped.
        Func<bool> tokenInView = () => Play.IsActive("GodToken(Clone)") && InView(Host.Find("GodToken(Clone)").transform.position)
            && SceneSetup.Get<Transform>(Play.Find<GodToken>("GodToken(Clone)"), "haze").localScale.y > 2.5f;
        // The player's one tile may be lost before a token shows (about one game in ten within 200 days), and the game
        // ends there: the player begins a new one.
        Play play = Started();
        // Up to three games are tried, each for up to 300 one-second steps, until a token is in
        // view or Restart shows. After a Restart a new game begins. If no token shows in any game,
        // the assertions below fail.
        for (int game = 0; game < 3 && !tokenInView(); game++)
        {
            play.Until(() => tokenInView() || Play.IsActive("Restart"), 300);
            if (Play.IsActive("Restart")) play = Started();
        }
        // No token is counted yet, so the single token checked after the tap can only come from
        // that tap.
        Assert.Equal(0, GameManager.Instance.ReligionsManager.GetReligionTokens(1));

        // The token is counted when the day ends.
        play.Do("tap GodToken(Clone)").Until(() => GameManager.Instance.ReligionsManager.GetReligionTokens(1) > 0, 30);
        // Exactly one token is added, and the HUD label shows the same count.
        Assert.Equal(1, GameManager.Instance.ReligionsManager.GetReligionTokens(1));
        Assert.Equal("1", Play.Text("godTokensLabel"));
    }

    [Fact]
    public void FirewallsStandWhereTwoReligionsMeetFlashTheSkyAndGoWithTheBorder()
    {
        Play play = Started();
        // Waiting for the day label to change puts the pause just after a day ends, which is where
        // the test changes the border tile.
        string day = Day();
        while (Day() == day) play.Do("wait 0.1");
        // Paused once the day's tiles are worked out, a free tile beside the player's goes to a CPU religion.
        play.Do("click Pause", "wait 1");
        FirewallManager manager = Play.Find<FirewallManager>("FirewallManager");
        // The sky's base colour is read before the change, so the flash can be measured against
        // it.
        Color sky = SceneSetup.Get<Color>(manager, "skyboxBaseColor");
        // Owned tiles are taken as the manager holds them at the pause. The border tile is the
        // first free land tile next to one of the player's tiles, so it is not in this list.
        List<MapTile> owned = SceneSetup.Get<Dictionary<int, HashSet<MapTile>>>(manager, "religionsToTiles").Values.SelectMany(t => t).ToList();
        MapTile border = owned.Where(t => t.ReligionId == 1).SelectMany(t => t.GetNeighbours()).First(n => !n.IsWater() && n.ReligionId == 0);
        // Giving the tile to religion 2 creates a new meeting of two religions beside the player's
        // land.
        border.InitializeReligion(2, 1f, 1f);
        bool flashed = false;
        // The skybox tint is sampled every 0.1 s for three seconds, and any red or green away from
        // the base counts as a flash. After two more seconds, green must be back at its base
        // value.
        for (int i = 0; i < 30; i++)
        {
            play.Do("wait 0.1");
            flashed |= RenderSettings.skybox.GetColor("_Tint").r != sky.r || RenderSettings.skybox.GetColor("_Tint").g != sky.g;
        }
        play.Do("wait 2");
        // Only walls whose mesh renderer is enabled count as standing.
        System.Func<GameObject[]> walls = () => Engine.SceneObjects.Where(g => g.name == "Firewall(Clone)" && g.GetComponentInChildren<MeshRenderer>().enabled).ToArray();
        // A wall for each two neighbouring tiles of two religions, none inside a religion or towards free land.
        System.Func<int> borders = () => owned.SelectMany(t => t.GetNeighbours().Where(n => n.ReligionId > 0 && n.ReligionId != t.ReligionId).Select(n => System.Math.Min(t.ID, n.ID) + "-" + System.Math.Max(t.ID, n.ID))).Distinct().Count();
        // Each pair of neighbours is counted once by writing the smaller id first. Every standing
        // wall must match that count, stand on an owned tile's position, and have a four-vertex
        // mesh.
        GameObject[] up = walls();
        Assert.True(flashed);
        Assert.Equal(sky.g, RenderSettings.skybox.GetColor("_Tint").g);
        Assert.Equal(borders(), up.Length);
        Assert.All(up, w => Assert.Contains(owned, t => t.Position == w.transform.position));
        Assert.All(up, w => Assert.Equal(4, w.transform.GetChild(0).GetComponent<MeshFilter>().mesh.vertices.Length));

        // Free again, the tile is no border: its wall goes.
        border.ReleaseReligion();
        // Once the tile is free, its pair with religion 2 no longer counts, so there are fewer
        // borders and fewer walls than before.
        play.Do("wait 3");
        Assert.Equal(borders(), walls().Length);
        Assert.True(walls().Length < up.Length);
        play.Do("click ResumePause");
    }

    [Fact]
    public void TreeViewPausesShowsANodeAndBuyingTakesTokensAndSetsTheReligion()
    {
        Play play = Started();
        // Three tokens are given directly. Opening the tree view sets the time scale to 0 and
        // shows the count.
        GameManager.Instance.ReligionsManager.AddReligionGodTokens(1, 3);
        play.Do("wait 3", "click ToggleTreeView");
        Assert.Equal(0f, GameTime.TimeScale);
        Assert.Equal("3", Play.Text("tokens"));

        // Zeal's price reads 2 of the 3 tokens held, but the buy button stays hidden until its
        // parent, Faith, is owned.
        play.Do("click Zeal");
        Assert.Equal("ZEAL", Play.Text("title"));
        Assert.Equal("Faith +10\n", Play.Text("stats"));
        Assert.Equal("2 / 3", Play.Text("price"));
        Assert.False(Play.IsActive("BuyCurrent"));

        // Buying Faith takes the count from 3 to 2. Zeal then shows its buy button, and its child
        // Crusade appears.
        play.Do("click Faith", "click BuyCurrent", "click Zeal", "wait 1");
        Assert.Equal("2", Play.Text("tokens"));
        Assert.True(Play.IsActive("BuyCurrent"));
        Assert.True(Play.IsActive("Crusade"));

        // Game days don't pass while the tree view is open. After it closes, time runs again, the
        // tokens stay at 2, and Faith's effect shows as 0.05 strength and publicity.
        string day = Day();
        play.Do("wait 2");
        Assert.Equal(day, Day());
        play.Do("click ToggleTreeView", "wait 3");
        Assert.Equal(1f, GameTime.TimeScale);
        Assert.NotEqual(day, Day());
        Assert.Equal(2, GameManager.Instance.ReligionsManager.GetReligionTokens(1));
        Assert.Equal(0.05f, GameManager.Instance.ReligionsManager.GetReligionStrength(1));
        Assert.Equal(0.05f, GameManager.Instance.ReligionsManager.GetReligionPublicity(1));
    }

    /// <summary>A CPU religion's tree, made as the program makes it, in a freshly started program.</summary>
    static TreeData CpuTree()
    {
        new Play();
        TreeData tree = TreeViewController.Instance.GenerateTreeData();
        tree.SetReligion(new Religion(2));
        tree.SetForTree();
        return tree;
    }

    [Fact]
    public void TreeItemsAreBoughtOnlyUnlockedUnderAnOwnedParentAndWithEnoughTokens()
    {
        TreeData tree = CpuTree();
        TreeDataItem root = Node().TreeItem, zeal = Node(0).TreeItem, crusade = Node(0, 0).TreeItem;

        // At first only the root can be bought, and only with enough tokens: it can't be bought
        // with 0, and Zeal can't be bought even with 10 while the root is unowned.
        Assert.Equal(new[] { root }, tree.GetAllBuyable(10));
        Assert.False(root.CanBeBought(0));
        Assert.False(zeal.CanBeBought(10));
        // With the root owned, 1 token buys nothing and 2 tokens cover three children. Crusade
        // under Zeal stays LOCKED.
        root.Buy();
        Assert.Empty(tree.GetAllBuyable(1));
        Assert.Equal(3, tree.GetAllBuyable(2).Count);
        Assert.True(zeal.CanBeBought(2));
        Assert.Equal(TreeDataItem.ItemStatus.LOCKED, crusade.Status);

        // Unlocking Zeal's children without buying Zeal still leaves Crusade unbuyable, because
        // its parent is not owned.
        zeal.UnlockChildren();
        Assert.False(crusade.CanBeBought(10));
    }

    [Fact]
    public void BuyingUnderABlockingNodeBlocksTheOtherPathsAndOnlyOwnedItemsCount()
    {
        TreeData tree = CpuTree();
        Node().TreeItem.Buy();
        Node(0).TreeItem.Buy();
        // With the root and Zeal owned, the buyable items cost 4, 4, 2 and 2 in SortByCost order.
        Assert.Equal(new[] { 4, 4, 2, 2 }, tree.GetAllBuyable(10).SortByCost().Select(i => i.Cost));

        // Buying Zeal's first child blocks its sibling, and two buyable items remain.
        Node(0, 0).TreeItem.Buy();
        Assert.Equal(TreeDataItem.ItemStatus.BLOCKED, Node(0, 1).TreeItem.Status);
        Assert.False(Node(0, 1).TreeItem.CanBeBought(10));
        Assert.Equal(2, tree.GetAllBuyable(10).Count);

        // Only the owned items contribute to the data: strength 0.35, happiness 0 and knowledge
        // 0.05.
        ReligionData data = tree.GetUpdatedReligionsData();
        Assert.Equal(0.35f, data.strength, 5);
        Assert.Equal(0f, data.happiness, 5);
        Assert.Equal(0.05f, data.knowledge, 5);
    }

    [Fact]
    public void StatisticsShowTheReligionsSharesAndClose()
    {
        // Opening statistics pauses the game. The chart has one cloned slice per religion count
        // minus one. The first slice's fill is the player's share of land tiles; for example, 1
        // tile of 400 gives 0.0025.
        Play play = Started().Do("wait 2", "click ShowStatistics", "wait 1");
        Assert.Equal(0f, GameTime.TimeScale);
        Assert.Equal("Your religion", Play.Text("religionLabel"));
        UISprite[] territory = SceneSetup.Get<PieChart>(StatisticsManager.Instance, "territoryChart").GetComponentsInChildren<UISprite>().Where(s => s.name.EndsWith("(Clone)")).ToArray();
        Assert.Equal(GameManager.Instance.ReligionsManager.ReligionsCount - 1, territory.Length);
        Assert.Equal(GameManager.Instance.ReligionsManager.GetReligionTiles(1).Count / (float)GameManager.Instance.Map.MapTilesWithoutWater.Count, territory[0].fillAmount);

        // Closing statistics resumes time, hides the panel's tween object, and leaves the
        // ShowStatistics button active.
        play.Do("click CloseStatistics", "wait 1");
        Assert.Equal(1f, GameTime.TimeScale);
        Assert.False(SceneSetup.Get<GameObject>(StatisticsManager.Instance, "mainTween").activeSelf);
        Assert.True(Play.IsActive("ShowStatistics"));
    }

    [Fact]
    public void InfoLogListsTheEventsAndAClickShowsTheFadedEntries()
    {
        Play play = Started();
        // One token pays for BuyCurrent. The buy, save and pause produce log entries, and the
        // six-second wait lets every entry fade to alpha 0. An entry is tagged "(yours)" when its
        // label colour is religion 1's colour.
        GameManager.Instance.ReligionsManager.AddReligionGodTokens(1, 1);
        play.Do("wait 3", "click ToggleTreeView", "click BuyCurrent", "wait 1", "click ToggleTreeView", "click Save", "wait 3", "click Pause", "wait 6");
        LogItem[] items = Play.Find<Transform>("logsNode").GetComponentsInChildren<LogItem>();
        string[] texts = Play.Log().Select(l => l.text + (l.color == MapColors.GetColorForReligion(1) ? " (yours)" : "")).ToArray();
        Assert.Contains("Everything begins", texts);
        Assert.Contains("Expanded Faith (yours)", texts);
        Assert.Contains("Parameters expanded (yours)", texts);
        Assert.Contains("Game saved", texts);
        Assert.All(items, i => Assert.Equal(0f, SceneSetup.Get<UISprite>(i, "mainAlphaSprite").alpha));

        // A click on the log node brings every entry's alpha back above 0.9.
        play.Do("click logsNode");
        Assert.All(items, i => Assert.True(SceneSetup.Get<UISprite>(i, "mainAlphaSprite").alpha > 0.9f));
        play.Do("click ResumePause");
    }

    [Fact]
    public void GoldTokensAndDaysInfoButtonsShowTheirTexts()
    {
        Play play = Started();
        foreach (string info in new[] { "Gold", "Tokens", "Days" })
        {
            // Each button is named "Show" plus the info name, and its text comes from the HUD
            // field with the lower-case name plus "Info", for example goldInfo.
            play.Do("click Show" + info + "Info");
            Assert.Equal(SceneSetup.Get<string>(HUDController.Instance, info.ToLower() + "Info"), Play.Text("infoLabel"));
            play.Do("click Close", "wait 1");
            Assert.False(Play.IsActive("infoLabel"));
        }

        // A close handler that opens the next text: that one stays until its own Close.
        BuildingInfoPopup.ShowInfo("first", () => BuildingInfoPopup.ShowInfo("next", () => { }));
        play.Do("wait 1", "click Close", "wait 1");
        Assert.True(Play.IsActive("infoLabel"));
        Assert.Equal("next", Play.Text("infoLabel"));
        play.Do("click Close", "wait 1");
        Assert.False(Play.IsActive("infoLabel"));
    }
}

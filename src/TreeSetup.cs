/*
 * The main level's religion tree, statistics and info log panels as the scene held them: the tree's nodes
 * (TreeViewObjects with their data and children), its panels and buttons, the statistics' bars and charts,
 * and the info log with its log item prefab.
 */
using UnityEngine;

/// <summary>
/// Builds the tree view, statistics and info log under a UI transform and returns each controller.
/// TutorialSetup later reads the tree's buttonTween, rootNode and buyButton, so Build must run
/// before it.
/// </summary>
public static class TreeSetup
{
    /// <summary>
    /// A node of the tree as the scene held it: where it stands, its data, whether buying one of its
    /// children blocks the others, and its children.
    /// </summary>
    private class Node
    {
        public string title;
        public string description;
        /// <summary>
        /// God-token price, which BuildNode copies into tokensCost.
        /// </summary>
        public int cost;
        public ReligionData data;
        /// <summary>
        /// Local position under the scroll view, not under the parent node. Each level sits 300
        /// lower, and Zeal's children at x -450 and -150 sit on either side of Zeal's -300.
        /// </summary>
        public Vector3 position;
        /// <summary>
        /// Copied to the node object; in the tree Tree returns, only Zeal sets it.
        /// </summary>
        public bool blockOtherPaths;
        /// <summary>
        /// Starts empty rather than null, so BuildNode's Array.ConvertAll on a leaf returns an
        /// empty array instead of throwing ArgumentNullException.
        /// </summary>
        public Node[] children = new Node[0];
    }

    /// <summary>
    /// Argument order is strength, knowledge, tribute, happiness, publicity. The calls in Tree pass
    /// them by position, so a swap would go unnoticed.
    /// </summary>
    private static ReligionData Data(float _strength, float _knowledge, float _tribute, float _happiness, float _publicity)
    {
        return new ReligionData { strength = _strength, knowledge = _knowledge, tribute = _tribute, happiness = _happiness, publicity = _publicity };
    }

    /// <summary>
    /// Returns a fresh tree on each call. Faith costs 1, its three children cost 2, and Zeal's two
    /// children cost 4. Values may be negative, as Crusade's -0.05 happiness shows.
    /// </summary>
    private static Node Tree()
    {
        return new Node {
            title = "Faith", description = "The first believers gather.[br]Every religion starts here.", cost = 1,
            data = Data(0.05f, 0.05f, 0.05f, 0.05f, 0.05f), position = new Vector3(0f, 300f, 0f),
            children = new[] {
                new Node {
                    // Zeal is the only node whose blockOtherPaths is true, which matches its
                    // description.
                    title = "Zeal", description = "Fervent believers hold their land.[br]Only one of its paths can be taken.", cost = 2,
                    data = Data(0.1f, 0f, 0f, 0f, 0f), position = new Vector3(-300f, 0f, 0f), blockOtherPaths = true,
                    children = new[] {
                        new Node { title = "Crusade", description = "Faith taken to the neighbours by force.", cost = 4,
                            data = Data(0.2f, 0f, 0f, -0.05f, 0f), position = new Vector3(-450f, -300f, 0f) },
                        new Node { title = "Martyrdom", description = "Faith that others hear of.", cost = 4,
                            data = Data(0.1f, 0f, 0f, 0f, 0.1f), position = new Vector3(-150f, -300f, 0f) } } },
                new Node {
                    title = "Scripture", description = "Written teachings spread knowledge.", cost = 2,
                    data = Data(0f, 0.1f, 0f, 0f, 0.05f), position = new Vector3(0f, 0f, 0f) },
                new Node {
                    title = "Tithe", description = "The believers give a tenth of their gold.", cost = 2,
                    data = Data(0f, 0f, 0.1f, 0f, 0f), position = new Vector3(300f, 0f, 0f) } }
        };
    }

    /// <summary>
    /// Builds depth first: a node's object is made and filled before its children. Every object
    /// goes straight under the scroll view, so the hierarchy is flat and only Children links parent
    /// to child. All nodes share the one arrow prefab reference.
    /// </summary>
    private static TreeViewObject BuildNode(Node _node, UIScrollView _parent, TreeViewArrow _arrow)
    {
        // The object is named after the title, and the titles in Tree are distinct.
        TreeViewObject _object = SceneSetup.Make<TreeViewObject>(_node.title, _parent.transform);
        _object.transform.localPosition = _node.position;
        _object.arrowReference = _arrow;
        // The member is given by string, so renaming it in TreeViewObject is not caught at compile
        // time.
        SceneSetup.Set(_object, "data", new TreeViewObject.TreeViewData { title = _node.title, description = _node.description, tokensCost = _node.cost, religionData = _node.data });
        SceneSetup.Set(_object, "blockOtherPaths", _node.blockOtherPaths);
        SceneSetup.Set(_object, "button", SceneSetup.Button(_object.gameObject, null, null));
        // Lets a drag that starts on a node scroll the node view.
        _object.gameObject.AddComponent<UIDragScrollView>().scrollView = _parent;
        SceneSetup.Field<UISprite>(_object, "sprite");
        // For example, "Scripture" looks up the sprite "tree_scripture", so retitling a node also
        // changes which icon it needs.
        SceneSetup.Field<UISprite>(_object, "icon").spriteName = "tree_" + _node.title.ToLower();
        // ConvertAll keeps the child order. TutorialSetup relies on that order when it takes
        // Children[1] as Scripture.
        _object.Children = System.Array.ConvertAll(_node.children, _child => BuildNode(_child, _parent, _arrow));
        return _object;
    }

    /// <summary>
    /// Builds in order the HUD toggle, the sliding tree panel with its nodes, the chosen-node
    /// panel, the preview and the parameters info. Later steps use objects made by earlier ones,
    /// such as _treeTween and _panel.
    /// </summary>
    public static TreeViewController Build(Transform _ui, HUDController _hud)
    {
        TreeViewController _tree = SceneSetup.Make<TreeViewController>("TreeView", _ui);
        SceneSetup.Set(_tree, "visibilityDepth", 2);

        // The button that opens and closes the tree, in the HUD that the menu hides; a new game hides it until its start.
        GameObject _buttonTween = SceneSetup.Field(_tree, "buttonTween", _hud.pauseRoot.transform.parent);
        // TutorialSetup takes buttonTween's first child as the tree button, so this toggle must
        // stay the first object made under it.
        Transform _toggle = SceneSetup.Button(_buttonTween.transform, "ToggleTreeView", _tree, "ToggleTreeView").transform;
        SceneSetup.Field(_tree, "treeViewButtonSprite", _toggle);
        // The false flag, like Note's _active parameter, leaves the exit sprite inactive while the
        // open sprite shows.
        SceneSetup.Field(_tree, "treeViewExitButtonSprite", _toggle, false);

        // The tree itself: its nodes in a scroll view.
        GameObject _treeTween = SceneSetup.Field(_tree, "treeViewTween");
        // Placed at the start of the inward slide, so the panel waits off screen at x -2000
        // instead of covering the view before its first show.
        _treeTween.transform.localPosition = new Vector3(-2000f, 0f, 0f);
        SceneSetup.Slide(_treeTween, 10, new Vector3(-2000f, 0f, 0f), Vector3.zero);
        // Group 9 slides it back out along the same path and names HideTreeView on the controller
        // as its call.
        SceneSetup.Slide(_treeTween, 9, Vector3.zero, new Vector3(-2000f, 0f, 0f), _tree, "HideTreeView");
        SceneSetup.Field<UISprite>(_tree, "background", _treeTween.transform);
        UIScrollView _nodes = SceneSetup.Make<UIScrollView>("Nodes", _treeTween.transform);
        _nodes.gameObject.AddComponent<UIPanel>();
        // The drag area on the background forwards drags to the node view, so a drag that starts
        // between nodes also scrolls.
        SceneSetup.Field<UIDragScrollView>(_tree, "mainDrag", _treeTween.transform).scrollView = _nodes;
        // The returned root's Children hold the rest of the tree, so this one field reaches every
        // node.
        SceneSetup.Set(_tree, "rootNode", BuildNode(Tree(), _nodes, SceneSetup.Prefab<TreeViewArrow>("TreeViewArrow")));
        SceneSetup.Button(_treeTween.transform, "ShowParametersInfo", _tree, "ShowParametersInfo");
        _tree.showTreeBUtton = SceneSetup.Button(_treeTween.transform, "ShowWholeTree", _tree, "ShowWholeTree").gameObject;
        // Made inactive, like the buy button below.
        SceneSetup.Set(_tree, "previewButton", SceneSetup.Button(_treeTween.transform, "EnterPreview", _tree, "EnterPreview", false).gameObject);

        // The chosen node's details and the buy button.
        _tree.currentItemPanel = SceneSetup.Make("CurrentItem", _tree.transform, false);
        Transform _panel = _tree.currentItemPanel.transform;
        _tree.title = SceneSetup.Make<UILabel>("title", _panel);
        _tree.description = SceneSetup.Make<UILabel>("description", _panel);
        _tree.stats = SceneSetup.Make<UILabel>("stats", _panel);
        _tree.price = SceneSetup.Make<UILabel>("price", _panel);
        _tree.tokens = SceneSetup.Make<UILabel>("tokens", _panel);
        _tree.blockPathNote = SceneSetup.Make<UILabel>("blockPathNote", _panel);
        SceneSetup.Field<UISprite>(_tree, "currentIcon", _panel);
        // TutorialSetup's tree state is given this same object, so it must be stored before Build
        // returns.
        _tree.buyButton = SceneSetup.Button(_panel, "BuyCurrent", _tree, "BuyCurrent", false).gameObject;

        // The preview of the other religions' trees, one switch each.
        GameObject _preview = SceneSetup.Field(_tree, "previewTween", null, false);
        // The preview waits 500 to the left, a shorter trip than the tree's 2000.
        _preview.transform.localPosition = new Vector3(-500f, 0f, 0f);
        SceneSetup.Slide(_preview, 10, new Vector3(-500f, 0f, 0f), Vector3.zero);
        SceneSetup.Slide(_preview, 9, Vector3.zero, new Vector3(-500f, 0f, 0f), _tree, "PreviewClosed");
        SceneSetup.Button(_preview.transform, "ClosePreview", _tree, "ClosePreview");
        SceneSetup.Field<UILabel>(_tree, "previewForReligion", _preview.transform, false);
        // Three switches whose names and labels count from 2: i = 0 gives "Religion2" and
        // "Religion 2", and i = 2 gives "Religion4". The three arrays are filled in parallel by
        // the same index.
        GameObject[] _switches = new GameObject[3];
        GameObject[] _highlights = new GameObject[_switches.Length];
        UILabel[] _labels = new UILabel[_switches.Length];
        for (int i = 0; i < _switches.Length; i++)
        {
            GameObject _switch = _switches[i] = SceneSetup.Make("Religion" + (i + 2), _preview.transform, false);
            // The lambda's target is a closure object, not a MonoBehaviour, so EventDelegate keeps
            // it as a plain callback. That callback is not serialized and does not survive an
            // Instantiate copy of the switch. Because _switch is declared inside the loop, each
            // click passes its own switch.
            SceneSetup.Button(_switch, null, null).onClick.Add(new EventDelegate(() => _tree.ShowReligion(_switch)));
            _highlights[i] = SceneSetup.Make("Highlight", _switch.transform, false);
            _labels[i] = SceneSetup.Make<UILabel>("Label", _switch.transform);
            _labels[i].text = "Religion " + (i + 2);
        }
        // The arrays are stored only after the loop, so each one is complete when it is handed
        // over.
        SceneSetup.Set(_tree, "religionSwitches", _switches);
        SceneSetup.Set(_tree, "switchHighlights", _highlights);
        SceneSetup.Set(_tree, "previewLabels", _labels);

        // What the religion's parameters mean.
        GameObject _parameters = SceneSetup.Field(_tree, "parametersInfoTween", null, false);
        // Slides up from 2000 below on its own groups, 55 in and 54 out, and names HideParameters
        // on the outward slide.
        _parameters.transform.localPosition = new Vector3(0f, -2000f, 0f);
        SceneSetup.Slide(_parameters, 55, new Vector3(0f, -2000f, 0f), Vector3.zero);
        SceneSetup.Slide(_parameters, 54, Vector3.zero, new Vector3(0f, -2000f, 0f), _tree, "HideParameters");
        SceneSetup.Make<UILabel>("Label", _parameters.transform).text = "Faith holds and takes land. Knowledge, income, happiness and publicity\nraise what the religion's tiles give.";
        // The method is given by string exactly as spelled here, so it must match the controller's
        // member as that member is named.
        SceneSetup.Button(_parameters.transform, "CloseParamtersInfo", _tree, "CloseParamtersInfo");
        // The blocking collider starts disabled.
        SceneSetup.Field<BoxCollider>(_tree, "blockInfoCollider").enabled = false;
        return _tree;
    }

    /// <summary>
    /// Follows the same pattern as Build: a HUD button, a panel that slides up from 2000 below, and
    /// the bars, charts and close button inside that panel.
    /// </summary>
    public static StatisticsManager BuildStatistics(Transform _ui, HUDController _hud)
    {
        StatisticsManager _statistics = SceneSetup.Make<StatisticsManager>("Statistics", _ui);
        // Stores a prefab reference, not a scene object.
        SceneSetup.Set(_statistics, "religionBarRef", SceneSetup.Prefab<ReligionBar>("ReligionBar"));

        // The button that opens the statistics, in the HUD as the tree's button.
        UIButton _open = SceneSetup.Button(_hud.pauseRoot.transform.parent, "ShowStatistics", _statistics, "ToggleVisibility");
        // The open and close buttons both call ToggleVisibility, so that one method handles both
        // directions.
        SceneSetup.Set(_statistics, "mainButton", _open.gameObject);
        SceneSetup.Field(_statistics, "buttonSprite", _open.transform);
        SceneSetup.Field(_statistics, "buttonExitSprite", _open.transform, false);

        GameObject _tween = SceneSetup.Field(_statistics, "mainTween", null, false);
        _tween.transform.localPosition = new Vector3(0f, -2000f, 0f);
        SceneSetup.Slide(_tween, 10, new Vector3(0f, -2000f, 0f), Vector3.zero);
        // Once the panel has slid out, DisableStats is named on the manager.
        SceneSetup.Slide(_tween, 9, Vector3.zero, new Vector3(0f, -2000f, 0f), _statistics, "DisableStats");
        SceneSetup.Field(_statistics, "religionBars", _tween.transform);
        // Each string must name a PieChart member of StatisticsManager, since the member is given
        // by name.
        foreach (string _chart in new[] { "territoryChart", "populationChart", "incomeChart", "strengthChart" })
        {
            SceneSetup.Field<PieChart>(_statistics, _chart, _tween.transform);
        }
        SceneSetup.Set(_statistics, "closeButton", SceneSetup.Button(_tween.transform, "CloseStatistics", _statistics, "ToggleVisibility", false).gameObject);
        // debugRoot is made inactive.
        SceneSetup.Field(_statistics, "debugRoot", _tween.transform, false);
        return _statistics;
    }

    /// <summary>
    /// The info log: its first child is the panel it slides away, holding the node the log items go under;
    /// a click on that node shows the faded items again.
    /// </summary>
    public static InfoLog BuildInfoLog(Transform _ui)
    {
        InfoLog _log = SceneSetup.Make<InfoLog>("InfoLog", _ui);
        // Made first so that it is the log's first child, as the summary requires.
        GameObject _panel = SceneSetup.Make<UIPanel>("Panel", _log.transform).gameObject;
        GameObject _node = SceneSetup.Field(_log, "logsNode", _panel.transform);
        _node.AddComponent<UIDragScrollView>();
        // This overload takes the node object itself, with the log's OnClick as the method.
        SceneSetup.Button(_node, _log, "OnClick");

        // The item template is built inside the lambda handed to Engine.MakeAsset, with no parent,
        // and the result is stored as itemReference.
        SceneSetup.Set(_log, "itemReference", Engine.MakeAsset(() =>
        {
            LogItem _item = SceneSetup.Make<LogItem>("LogItem", null);
            UISprite _sprite = SceneSetup.Field<UISprite>(_item, "mainAlphaSprite");
            TweenAlpha _fade = _sprite.gameObject.AddComponent<TweenAlpha>();
            // from keeps TweenAlpha's default of 1, so the fade runs the sprite's alpha from fully
            // visible to invisible.
            _fade.to = 0f;
            // Disabled, so it does not run until something enables or restarts it.
            _fade.enabled = false;
            SceneSetup.Set(_item, "alphaTween", _fade);
            // The icon and the text are made under the faded sprite.
            SceneSetup.Field<UISprite>(_item, "icon", _sprite.transform);
            SceneSetup.Field<UILabel>(_item, "text", _sprite.transform);
            return _item;
        }));
        return _log;
    }
}

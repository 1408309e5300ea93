/*
 * The main level ("Test3", and "iPhone" for small screens): the game's components as the scene held them,
 * each handed its references, its data and its buttons' handlers. The UI objects that a script reaches
 * only through a GameObject or widget field are made here when a button, a tween or a child hangs on
 * them; the others are left to the engine's blank placeholders.
 */
using UnityEngine;

/// <summary>
/// Stateless: Build is the one public entry, and each private helper fills one part of the scene
/// and hands back what later steps wire in.
/// </summary>
public static class MainLevel
{
    /// <summary>
    /// Order matters: BuildHUD runs before BuildMenu, which reads the HUD's pauseRoot, and before
    /// BuildPopups and BuildingsSetup, which store the cancel button and the building preview on
    /// it; TutorialSetup needs the buildings manager and tree already made; GameManager comes last
    /// so every manager it is handed exists.
    /// </summary>
    public static void Build()
    {
        Make<MusicManager>("MusicManager", null);
        BuildColors(Make<MapColors>("MapColors", null));

        GameObject _uiRoot = SceneSetup.Make("UI Root", null);
        UIRoot _root = _uiRoot.AddComponent<UIRoot>();
        // Host.OnScreen takes this as the root's height in units: a widget counts as shown when
        // within 384 of the centre vertically and 384 × width / height horizontally, e.g. 512 on a
        // 1024 × 768 screen.
        _root.manualHeight = 768;
        Transform _ui = _uiRoot.transform;

        HUDController _hud = BuildHUD(_ui);
        BuildMenu(_ui, _hud);
        BuildPopups(_ui, _hud);

        BuildCamera();

        // Besides returning the manager, BuildingsSetup.Build stores the building preview on the
        // HUD, so _hud must already be built.
        BuildingsManager _buildings = BuildingsSetup.Build(_ui, _root, _hud);
        TreeViewController _tree = TreeSetup.Build(_ui, _hud);
        StatisticsManager _statistics = TreeSetup.BuildStatistics(_ui, _hud);
        TreeSetup.BuildInfoLog(_ui);
        // The tutorial is handed the buildings manager and the tree view, so both must be built
        // before it.
        TutorialManager _tutorial = TutorialSetup.Build(_ui, _hud, _buildings, _tree);

        GameObject _waterGlobe = SceneSetup.Make("WaterGlobe", null);
        _waterGlobe.AddComponent<MeshRenderer>();
        // Scaled by 1.95 × MapModel.PlanetRadius on every axis; GameManager gets it below as
        // waterGlobe.
        _waterGlobe.transform.localScale = Vector3.one * MapModel.PlanetRadius * 1.95f;

        // The GameManager object stays switched off until every reference below is set, so its
        // components find them filled when it is activated at the end.
        GameObject _game = SceneSetup.Make("GameManager", null, false);
        GameManager _manager = _game.AddComponent<GameManager>();
        SceneSetup.Set(_manager, "waterGlobe", _waterGlobe);
        SceneSetup.Set(_manager, "treeView", _tree);
        SceneSetup.Set(_manager, "buildingsManager", _buildings);
        SceneSetup.Set(_manager, "firewallsManager", WorldSetup.BuildFirewalls());
        SceneSetup.Set(_manager, "tutorialManager", _tutorial);
        SceneSetup.Set(_manager, "statisticsManager", _statistics);
        SceneSetup.Set(_manager, "godTokensManager", WorldSetup.BuildGodTokens());
        SceneSetup.Set(_manager, "weaponAttacksManager", WorldSetup.BuildWeapons());
        SceneSetup.Set(_manager, "expansionRenderer", SceneSetup.Prefab<TrailRenderer>("ExpansionRenderer").gameObject);
        SceneSetup.Set(_manager, "radialExpansionRenderer", Engine.MakeAsset(() =>
        {
            GameObject _radial = SceneSetup.Make("RadialExpansionRenderer", null);
            SceneSetup.Make<MeshRenderer>("Area", _radial.transform);
            return _radial;
        }));
        // WorldMap and MapGenerator are looked up on the GameManager object rather than added, and
        // get their references while it is still switched off.
        SceneSetup.Set(_game.GetComponent<WorldMap>(), "buildingReference", Resources.Load("Building"));
        SceneSetup.Set(_game.GetComponent<MapGenerator>(), "globeRoot", SceneSetup.Make("Globe", null).transform);
        // Activation comes last: GameManager, WorldMap and MapGenerator wake with all the fields
        // above in place.
        _game.SetActive(true);
    }

    /// <summary>
    /// Shorthand that passes straight through to SceneSetup.Make&lt;T&gt;.
    /// </summary>
    private static T Make<T>(string _name, Transform _parent) where T : Component
    {
        return SceneSetup.Make<T>(_name, _parent);
    }

    /// <summary>
    /// The colours of every map visual drawn, of each terrain and of religions 0 (none) to 4.
    /// </summary>
    private static void BuildColors(MapColors _colors)
    {
        // _visuals and _to pair by index, so both arrays must keep the same length and order; e.g.
        // index 4 pairs WEALTH with (240, 200, 40).
        MapVisual[] _visuals = { MapVisual.DEFAULT, MapVisual.TERRAIN, MapVisual.POPULATION, MapVisual.NATURAL_GOODS, MapVisual.WEALTH, MapVisual.EDUCATION, MapVisual.SELECTED, MapVisual.SELECTABLE, MapVisual.DISABLED, MapVisual.EXPANSION_AREA };
        Color32[] _to = { new Color32(200, 200, 200, 255), new Color32(90, 160, 60, 255), new Color32(230, 60, 40, 255), new Color32(60, 170, 60, 255), new Color32(240, 200, 40, 255), new Color32(60, 110, 230, 255), new Color32(255, 255, 255, 255), new Color32(120, 230, 120, 255), new Color32(60, 60, 60, 255), new Color32(250, 150, 40, 255) };
        MapColors.VisualToColors[] _visualColors = new MapColors.VisualToColors[_visuals.Length];
        // The >= test compares MapVisual's underlying values, so it picks out the highlights only
        // while those four are declared at or after SELECTED; every other visual fades from dark
        // grey (40, 40, 40) to its colour.
        for (int i = 0; i < _visuals.Length; i++)
        {
            // A highlight (selected, selectable, disabled, expansion area) keeps one colour whatever the strength.
            _visualColors[i] = new MapColors.VisualToColors { visualType = _visuals[i], fromColor = _visuals[i] >= MapVisual.SELECTED ? _to[i] : new Color32(40, 40, 40, 255), toColor = _to[i] };
        }

        // One colour per religion, indexed 0 to 4; each fades from the same pale (235, 225, 200)
        // to its own colour, which also fills the tree view's background.
        Color32[] _religions = { new Color32(150, 150, 150, 255), new Color32(220, 40, 40, 255), new Color32(40, 90, 220, 255), new Color32(240, 200, 30, 255), new Color32(150, 50, 200, 255) };
        MapColors.ReligionToColor[] _religionColors = new MapColors.ReligionToColor[_religions.Length];
        for (int i = 0; i < _religions.Length; i++)
        {
            _religionColors[i] = new MapColors.ReligionToColor { fromColor = new Color32(235, 225, 200, 255), toColor = _religions[i], treeViewBackgroundColor = _religions[i] };
        }

        SceneSetup.Set(_colors, "visualColors", _visualColors);
        SceneSetup.Set(_colors, "religionColors", _religionColors);
        // default(TerrainType) is the enum's zero value, whichever member that is; only it and
        // WATER get a tile colour here.
        SceneSetup.Set(_colors, "terrainData", new[] {
            new MapColors.TerrainToColor { terrain = default(TerrainType), tileColor = new Color32(120, 170, 80, 255) },
            new MapColors.TerrainToColor { terrain = TerrainType.WATER, tileColor = new Color32(40, 80, 170, 255) } });
    }

    /// <summary>
    /// The camera on its pivot at the globe's centre, looking back at it; touches turn the pivot and zoom.
    /// </summary>
    private static GlobeCamera BuildCamera()
    {
        GameObject _pivot = SceneSetup.Make("CameraPivot", null);
        // The camera object is only switched on at the end, after its components and properties
        // are set.
        GameObject _object = SceneSetup.Make("Main Camera", _pivot.transform, false);
        // Tagged so that Camera.main, which Host uses to turn objects into screen points, returns
        // this camera.
        _object.tag = "MainCamera";
        Camera _unityCamera = _object.AddComponent<Camera>();
        _unityCamera.farClipPlane = 450f;
        // One InputDetection is shared: GlobeCamera and InputSelection both read pointer input
        // from it.
        InputDetection _input = _object.AddComponent<InputDetection>();
        GlobeCamera _camera = _object.AddComponent<GlobeCamera>();
        _camera.input = _input;
        CameraProperties _properties = new CameraProperties();
        _properties.MaxDistance = 330f;
        _properties.MinDistance = 160f;
        _properties.ZoomRate = 0.5f;
        _properties.MaxFarClip = 450f;
        _properties.MinFarClip = 300f;
        SceneSetup.Set(_camera, "properties", _properties);
        SceneSetup.Set(_object.AddComponent<InputSelection>(), "input", _input);
        // Placed 330 along the pivot's z and turned 180° about y, so it looks down -z straight at
        // the pivot from MaxDistance.
        _object.transform.localPosition = new Vector3(0f, 0f, _properties.MaxDistance);
        _object.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        _object.SetActive(true);
        return _camera;
    }

    private static void BuildMenu(Transform _ui, HUDController _hud)
    {
        GameObject _menu = SceneSetup.Make("MainMenu", _ui, false);
        MainMenuController _controller = _menu.AddComponent<MainMenuController>();
        // MainMenuView is not added here but read back from the menu object after
        // MainMenuController is added.
        MainMenuView _view = _menu.GetComponent<MainMenuView>();
        // mainHUD is the parent of the HUD's pauseRoot, the MainHUD object, so BuildHUD must have
        // run first.
        SceneSetup.Set(_view, "mainHUD", _hud.pauseRoot.transform.parent.gameObject);

        GameObject _mainGUI = SceneSetup.Field(_view, "mainGUI");
        GameObject _tween = SceneSetup.Field(_view, "mainMenuTween", _mainGUI.transform);
        // The menu's panel slides up from 800 units below to the centre.
        SceneSetup.Slide(_tween, 10, new Vector3(0f, -800f, 0f), Vector3.zero);
        SceneSetup.Button(_tween.transform, "StartGame", _controller, "StartGame");
        SceneSetup.Button(_tween.transform, "PlayTutorial", _controller, "PlayTutorial");
        SceneSetup.Set(_view, "continueButton", SceneSetup.Button(_tween.transform, "Continue", _controller, "Continue").gameObject);
        UIButton _difficulty = SceneSetup.Button(_tween.transform, "ChangeDifficulty", _controller, "ChangeDifficulty");
        SceneSetup.Set(_view, "difficultyButton", _difficulty);
        SceneSetup.Field<UISprite>(_view, "difficultyLevel", _difficulty.transform);
        UIButton _settings = SceneSetup.Button(_tween.transform, "ToggleSettings", _controller, "ToggleSettings");
        SceneSetup.Set(_view, "settingsButton", _settings);
        SceneSetup.Field(_view, "advancedSettingsSprite", _settings.transform);
        SceneSetup.Field(_view, "basicSettingsSprite", _settings.transform);
        Transform _leaderboard = SceneSetup.Button(_tween.transform, "OpenGameCenter", _controller, "OpenGameCenter").transform;
        SceneSetup.Field(_view, "gpgsSprite", _leaderboard);
        SceneSetup.Field(_view, "gcSprite", _leaderboard);

        // The social and rating buttons sit in settingsBottomItems, itself under the sliding menu
        // panel.
        GameObject _bottom = SceneSetup.Field(_view, "settingsBottomItems", _tween.transform);
        SceneSetup.Button(_bottom.transform, "OpenFacebook", _controller, "OpenFacebook");
        SceneSetup.Button(_bottom.transform, "OpenTwitter", _controller, "OpenTwitter");
        SceneSetup.Button(_bottom.transform, "RateUs", _controller, "RateUs");

        SceneSetup.Field(_view, "basicSettings", _tween.transform);
        GameObject _advanced = SceneSetup.Field(_view, "advancedSettings", _tween.transform);
        Transform _mapSize = SceneSetup.Button(_advanced.transform, "ToggleMapSize", _controller, "ToggleMapSize").transform;
        // The map-size button holds both sprites, named Small and Large.
        SceneSetup.Field<UISprite>(_view, "mapSizeSmall", _mapSize).spriteName = "Small";
        SceneSetup.Field<UISprite>(_view, "mapSizeLarge", _mapSize).spriteName = "Large";
        SceneSetup.Field<UISprite>(_view, "cpuPlayersSprite", SceneSetup.Button(_advanced.transform, "ToggleCPUPlayers", _controller, "ToggleCPUPlayers").transform);
        // cpu1Slider hangs straight off advancedSettings, while the second and third sliders each
        // sit in their own cpu2Object or cpu3Object; each slider is hooked to its controller's
        // setter.
        SceneSetup.Slider(SceneSetup.Field<UISlider>(_view, "cpu1Slider", _advanced.transform), _controller.SetAI1Difficulty);
        SceneSetup.Slider(SceneSetup.Field<UISlider>(_view, "cpu2Slider", SceneSetup.Field(_view, "cpu2Object", _advanced.transform).transform), _controller.SetAI2Difficulty);
        SceneSetup.Slider(SceneSetup.Field<UISlider>(_view, "cpu3Slider", SceneSetup.Field(_view, "cpu3Object", _advanced.transform).transform), _controller.SetAI3Difficulty);

        SceneSetup.Field(_view, "loadingScreen", null, false);
        // Switched on only now, with every view field and handler in place.
        _menu.SetActive(true);
    }

    private static HUDController BuildHUD(Transform _ui)
    {
        GameObject _object = SceneSetup.Make("HUD", _ui, false);
        // HUDView, like MainMenuView, is read back after the controller is added rather than added
        // here.
        HUDController _hud = _object.AddComponent<HUDController>();
        HUDView _view = _object.GetComponent<HUDView>();
        Transform _main = SceneSetup.Make("MainHUD", _object.transform).transform;

        GameObject _base = SceneSetup.Field(_view, "baseElements", _main);
        // These three labels sit inside their buttons and keep the names dayLabel, goldLabel and
        // godTokensLabel, which Host.Show looks up by name for its HUD line; renaming them breaks
        // that lookup.
        SceneSetup.Field<UILabel>(_view, "dayLabel", SceneSetup.Button(_base.transform, "ShowDaysInfo", _hud, "ShowDaysInfo").transform);
        SceneSetup.Field<UILabel>(_view, "goldLabel", SceneSetup.Button(_base.transform, "ShowGoldInfo", _hud, "ShowGoldInfo").transform);
        SceneSetup.Field<UILabel>(_view, "godTokensLabel", SceneSetup.Button(_base.transform, "ShowTokensInfo", _hud, "ShowTokensInfo").transform);
        UISlider _timeSlider = SceneSetup.Field<UISlider>(_view, "timeSlider", _base.transform);
        _timeSlider.value = 0f;
        SceneSetup.Slider(_timeSlider, _hud.OnTimeUpdateChanged);
        SceneSetup.Button(_base.transform, "Save", _hud, "Save");
        SceneSetup.Field<Animation>(_view, "tokenBankAnimation", _base.transform);

        GameObject _switches = SceneSetup.Field(_view, "visualSwitches", _main);
        // Shown, the switches slide from 150 below to their place; hidden, they slide back; they
        // start at the hidden place, -150.
        SceneSetup.Slide(_switches, 10, new Vector3(0f, -150f, 0f), Vector3.zero);
        SceneSetup.Slide(_switches, 20, Vector3.zero, new Vector3(0f, -150f, 0f));
        _switches.transform.localPosition = new Vector3(0f, -150f, 0f);
        // The six handler names double as button names, and a button's index picks its sprites,
        // e.g. ShowWealth is 4, giving view_4 and view_4_chose.
        string[] _views = { "ShowReligions", "ShowTerrain", "ShowPopulation", "ShowNaturalGoods", "ShowWealth", "ShowEducation" };
        UIButton[] _buttons = new UIButton[_views.Length];
        GameObject[] _tooltips = new GameObject[_views.Length];
        for (int i = 0; i < _views.Length; i++)
        {
            _buttons[i] = SceneSetup.Button(_switches.transform, _views[i], _hud, _views[i]);
            _buttons[i].gameObject.AddComponent<UISprite>();
            _buttons[i].normalSprite = "view_" + i;
            _buttons[i].pressedSprite = "view_" + i + "_chose";
            _tooltips[i] = SceneSetup.Make("Tooltip", _buttons[i].transform);
        }
        // viewButtons and viewTooltips share the order of _views, so index i of each belongs to
        // the same view.
        SceneSetup.Set(_hud, "viewButtons", _buttons);
        SceneSetup.Set(_hud, "viewTooltips", _tooltips);

        GameObject _startInfo = SceneSetup.Field(_view, "startInfo", _main);
        // Starts 2000 below, where the slide to the centre begins.
        _startInfo.transform.localPosition = new Vector3(0f, -2000f, 0f);
        SceneSetup.Slide(_startInfo, 333, new Vector3(0f, -2000f, 0f), Vector3.zero);
        UIButton _close = SceneSetup.Button(_startInfo.transform, "StartInfoClosed", _hud, "StartInfoClosed");
        // Closing also puts the panel back 2000 below at once, without a tween.
        _close.onClick.Add(new EventDelegate(() => _startInfo.transform.localPosition = new Vector3(0f, -2000f, 0f)));

        // Pause: its panel asks to resume, or to go back to the menu (asked once more) or to quit.
        _hud.pauseRoot = SceneSetup.Make("PauseRoot", _main, false);
        // The Pause button sits with the base elements, not under pauseRoot, which holds the panel
        // and the back question.
        SceneSetup.Button(_base.transform, "Pause", _hud, "Pause");
        _hud.pause = SceneSetup.Make("PausePanel", _hud.pauseRoot.transform);
        UIButton _resume = SceneSetup.Button(_hud.pause.transform, "ResumePause", _hud, "ResumePause");
        // Resume also switches pauseRoot off directly, on top of the HUD's ResumePause handler.
        _resume.onClick.Add(new EventDelegate(() => _hud.pauseRoot.SetActive(false)));
        _hud.backQuestions = SceneSetup.Make("BackQuestions", _hud.pauseRoot.transform, false);
        // AskBackToMenu has no target or handler of its own; its only action is the delegate
        // below, which shows the back question centred.
        UIButton _back = SceneSetup.Button(_hud.pause.transform, "AskBackToMenu", null, null);
        _back.onClick.Add(new EventDelegate(() => { _hud.backQuestions.SetActive(true); _hud.backQuestions.transform.localPosition = Vector3.zero; }));
        // Only BackToMenu, inside the back question, leaves for the menu; this is the second ask.
        SceneSetup.Button(_hud.backQuestions.transform, "BackToMenu", _hud, "BackToMenu");
        SceneSetup.Button(_hud.pause.transform, "Quit", _hud, "Quit");

        _hud.buildingProgressPanelRoot = SceneSetup.Make("BuildingProgressPanels", _main).transform;
        // The progress panel template carries a UIAnchor and is made through Engine.MakeAsset
        // rather than placed in the scene.
        _hud.buildingPanelRef = Engine.MakeAsset(() =>
        {
            BuildingProgressPanel _panel = SceneSetup.Make<BuildingProgressPanel>("BuildingProgressPanel", null);
            _panel.gameObject.AddComponent<UIAnchor>();
            return _panel;
        });
        _object.SetActive(true);
        return _hud;
    }

    private static void BuildPopups(Transform _ui, HUDController _hud)
    {
        GUIPopup _popup = Make<GUIPopup>("GUIPopup", _ui);
        // The popup's panel waits 3000 below and slides to the centre; its slide back out calls
        // TweenFinished when done.
        GameObject _tween = SceneSetup.Field(_popup, "mainTween", null, false);
        SceneSetup.Slide(_tween, 10, new Vector3(0f, -3000f, 0f), Vector3.zero);
        SceneSetup.Slide(_tween, 9, Vector3.zero, new Vector3(0f, -3000f, 0f), _popup, "TweenFinished");
        SceneSetup.Field<UILabel>(_popup, "textLabel", _tween.transform);
        // One button per GUIPopupResult value: OK, Yes and No, each with its own handler.
        SceneSetup.Set(_popup, "okButton", SceneSetup.Button(_tween.transform, "OK", _popup, "OkSelected").gameObject);
        SceneSetup.Set(_popup, "yesButton", SceneSetup.Button(_tween.transform, "Yes", _popup, "YesSelected").gameObject);
        SceneSetup.Set(_popup, "noButton", SceneSetup.Button(_tween.transform, "No", _popup, "NoSelected").gameObject);
        SceneSetup.Field<BoxCollider>(_popup, "blockCollider").enabled = false;

        AcceptPopup _accept = Make<AcceptPopup>("AcceptPopup", _ui);
        // AcceptPopup's panel is hidden by a zero scale, which Host.OnScreen also counts as not on
        // screen.
        SceneSetup.Field(_accept, "mainTween").transform.localScale = Vector3.zero;
        SceneSetup.Set(_accept, "button", SceneSetup.Button(_accept.transform, "Accept", _accept, "Accept", false).gameObject);
        SceneSetup.Set(_accept, "buttonCancel", SceneSetup.Button(_accept.transform, "Cancel", _accept, "Cancel", false).gameObject);

        BuildingInfoPopup _info = Make<BuildingInfoPopup>("BuildingInfoPopup", _ui);
        GameObject _infoTween = SceneSetup.Field(_info, "mainTween", null, false);
        SceneSetup.Slide(_infoTween, 10, new Vector3(0f, -2000f, 0f), Vector3.zero);
        SceneSetup.Slide(_infoTween, 20, Vector3.zero, new Vector3(0f, -2000f, 0f), _info, "TweenFinished");
        SceneSetup.Field<UILabel>(_info, "infoLabel", _infoTween.transform);
        SceneSetup.Set(_info, "button", SceneSetup.Button(_infoTween.transform, "Close", _info, "Close").gameObject);

        ScreenNote _note = Make<ScreenNote>("ScreenNote", _ui);
        UIWidget _widget = SceneSetup.Field<UIWidget>(_note, "widget", null, false);
        // Alpha 0 keeps the note and its label from showing; Host.OnScreen also skips anything
        // under a widget at alpha 0.
        _widget.alpha = 0f;
        SceneSetup.Field<UILabel>(_note, "label", _widget.transform);

        SingleButton _single = Make<SingleButton>("CancelButton", _ui);
        GameObject _singleTween = SceneSetup.Field(_single, "mainTween");
        // Starts at zero scale; sliding in from 200 below calls ButtonsShown, sliding out calls
        // ButtonHidden.
        _singleTween.transform.localScale = Vector3.zero;
        SceneSetup.Slide(_singleTween, 10, new Vector3(0f, -200f, 0f), Vector3.zero, _single, "ButtonsShown");
        SceneSetup.Slide(_singleTween, 20, Vector3.zero, new Vector3(0f, -200f, 0f), _single, "ButtonHidden");
        SceneSetup.Set(_single, "button", SceneSetup.Button(_singleTween.transform, "Cancel", _single, "Clicked", false).gameObject);
        _hud.CancelButton = _single;

        EndScreen _end = Make<EndScreen>("EndScreen", _ui);
        GameObject _endTween = SceneSetup.Field(_end, "tween", null, false);
        // Starts 2000 below, where its slide in begins; TweenFinished follows the slide back out.
        _endTween.transform.localPosition = new Vector3(0f, -2000f, 0f);
        SceneSetup.Slide(_endTween, 900, new Vector3(0f, -2000f, 0f), Vector3.zero);
        SceneSetup.Slide(_endTween, 901, Vector3.zero, new Vector3(0f, -2000f, 0f), _end, "TweenFinished");
        SceneSetup.Field(_end, "victory", _endTween.transform).AddComponent<UISprite>().spriteName = "victory";
        SceneSetup.Field(_end, "defeat", _endTween.transform).AddComponent<UISprite>().spriteName = "defeat";
        foreach (string _label in new[] { "scoreLabel", "takenTilesLabel", "lostTilesLabel", "destroyedTilesLabel", "godTokensUsedLabel" })
        {
            SceneSetup.Field<UILabel>(_end, _label, _endTween.transform);
        }
        SceneSetup.Button(_endTween.transform, "Restart", _end, "Restart");
        SceneSetup.Button(_endTween.transform, "ReturnToMenu", _end, "ReturnToMenu");
    }
}

/*
 * The main level's tutorial as the scene held it: TutorialManager with its state machine, its states chained
 * by nextState, each with its notes, OK buttons and targets, and the skip button and question.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the tutorial under the UI once the HUD, buildings menu and tree exist. It reads their
/// members by name and chains the states in the order they are created.
/// </summary>
public static class TutorialSetup
{
    /// <summary>
    /// Each State call links the new state to the one before it, so the order of the blocks below
    /// is the order the tutorial plays. GeneralInformationsState comes last and gets no nextState
    /// here.
    /// </summary>
    public static TutorialManager Build(Transform _ui, HUDController _hud, BuildingsManager _buildings, TreeViewController _tree)
    {
        TutorialManager _tutorial = SceneSetup.Make<TutorialManager>("Tutorial", _ui);
        // The skip button is made inactive and is renamed "skipTut" after the button is added.
        SceneSetup.Button(SceneSetup.Field(_tutorial, "skipButton", null, false), _tutorial, "SkipTutorial").gameObject.name = "skipTut";
        GameObject _question = SceneSetup.Field(_tutorial, "skipQuestion", null, false);
        SceneSetup.Button(_question.transform, "tutYes", _tutorial, "SkipYes");
        SceneSetup.Button(_question.transform, "tutNo", _tutorial, "SkipNo");

        // The HUD, buildings menu and tree objects that the states show, hide or wait for a click on.
        HUDView _view = _hud.GetComponent<HUDView>();
        // The tokens target is the label's parent object rather than the label itself.
        GameObject _tokens = SceneSetup.Get<UILabel>(_view, "godTokensLabel").transform.parent.gameObject;
        UISlider _slider = SceneSetup.Get<UISlider>(_view, "timeSlider");
        // Looks only at the direct children of baseElements. First throws
        // InvalidOperationException if none of them is named "Save".
        GameObject _save = SceneSetup.Get<GameObject>(_view, "baseElements").transform.Cast<Transform>().First(t => t.name == "Save").gameObject;
        // Keeps the order of viewButtons. The note text lists them as religions, terrain,
        // population, natural goods, wealth and education, so index 2 is population and index 4 is
        // wealth.
        GameObject[] _views = SceneSetup.Get<UIButton[]>(_hud, "viewButtons").Select(b => b.gameObject).ToArray();
        GameObject _categoriesButton = SceneSetup.Get<UIWidget>(_buildings, "categoryButton").gameObject;
        // Child 0 of buttonTween is the toggle that TreeSetup.Build made first under it.
        GameObject _treeButton = SceneSetup.Get<GameObject>(_tree, "buttonTween").transform.GetChild(0).gameObject;
        SceneSetup.Set(_tutorial, "tokens", _tokens);
        SceneSetup.Set(_tutorial, "slider", _slider.gameObject);
        SceneSetup.Set(_tutorial, "savePause", _save);

        // The view switches pulse one by one (group 800) under a highlight (group 801) while the map views are shown.
        GameObject _switches = SceneSetup.Get<GameObject>(_view, "visualSwitches");
        foreach (GameObject _button in _views)
        {
            // Each pulse scales from TweenScale's default of one up to 1.2, and stays disabled
            // until group 800 is played.
            TweenScale _pulse = _button.AddComponent<TweenScale>();
            _pulse.tweenGroup = 800;
            _pulse.to = Vector3.one * 1.2f;
            _pulse.enabled = false;
        }
        SceneSetup.Slide(SceneSetup.Make("Highlight", _switches.transform), 801, Vector3.zero, Vector3.zero);

        // With no previous state, this state becomes the manager's firstState.
        GlobeManipulationState _globe = State<GlobeManipulationState>(_tutorial, null);
        // The first note is made inactive, and its OK button is placed on it.
        Ok(_globe, "okButton", Note(_globe, "aimInfo", "This is your world. Let's look around it.", false));
        Note(_globe, "rotateNote", "Drag across the screen to turn the globe.", false);
        // Later notes use the default active flag.
        Note(_globe, "zoomInNote", "Pinch outward to zoom in.");
        Note(_globe, "zoomOutNote", "Now pinch inward to zoom all the way out.");

        TilePlacementState _placement = State<TilePlacementState>(_tutorial, _globe);
        Ok(_placement, "okButton", Note(_placement, "generalNote", "Choose a land tile where your religion begins."));
        // Yes and No both sit on this one confirmation note.
        GameObject _confirmation = Note(_placement, "confirmation", "Begin here?");
        Ok(_placement, "yesButton", _confirmation);
        Ok(_placement, "noButton", _confirmation);

        GlobeViewsState _globeViews = State<GlobeViewsState>(_tutorial, _placement);
        Ok(_globeViews, "okButton", Note(_globeViews, "generalNote", "These buttons switch the map's view: religions, terrain,\npopulation, natural goods, wealth and education."));
        Note(_globeViews, "selectPopulation", "Tap the population view.");
        // Index 2, the population button in the order above.
        SceneSetup.Set(_globeViews, "populationToClick", _views[2]);
        Note(_globeViews, "selectWealth", "Tap the wealth view.");
        // Index 4, the wealth button.
        SceneSetup.Set(_globeViews, "wealthToClick", _views[4]);
        Ok(_globeViews, "endOk", Note(_globeViews, "endNote", "Each view shows what the tiles hold."));
        SceneSetup.Set(_globeViews, "viewButtonsRoot", _switches);

        NaturalExpansionsState _natural = State<NaturalExpansionsState>(_tutorial, _globeViews);
        Ok(_natural, "okButton", Note(_natural, "generalNote", "Faiths also spread by themselves along natural paths, like this one."));

        BuildingsShowcaseState _showcase = State<BuildingsShowcaseState>(_tutorial, _natural);
        SceneSetup.Set(_showcase, "slider", _slider.gameObject);
        SceneSetup.Set(_showcase, "godTokens", _tokens);
        SceneSetup.Set(_showcase, "save", _save);
        SceneSetup.Set(_showcase, "viewButtons", _views);
        Ok(_showcase, "religionsOk", Note(_showcase, "religionsNote", "Your religion spreads from tile to tile and its tiles bring gold."));
        Ok(_showcase, "okButton", Note(_showcase, "generalNote", "Gold buys buildings that spread and strengthen your faith."));
        Note(_showcase, "categories", "Tap the buildings button to open the menu.");
        SceneSetup.Set(_showcase, "categoriesButton", _categoriesButton);
        Note(_showcase, "expansionCategory", "Tap EXPANSIONS.");
        Ok(_showcase, "expansionOk", Note(_showcase, "expansionNote", "Expansions carry your faith to new tiles."));

        BuildingExpansionsState _expansions = State<BuildingExpansionsState>(_tutorial, _showcase);
        SceneSetup.Set(_expansions, "viewButtons", _views);
        Note(_expansions, "buyNote", "Buy the Pilgrim Road once you have the gold.");
        Note(_expansions, "placementNote", "Tap one of your tiles to start the road.");
        Note(_expansions, "secondPlacement", "Tap a lit tile for the road to lead to.");
        Ok(_expansions, "finalOkButton", Note(_expansions, "finalNote", "Your faith travels along the road."));
        Note(_expansions, "categories", "Open the buildings menu.");
        SceneSetup.Set(_expansions, "categoriesButton", _categoriesButton);
        Note(_expansions, "buildingsCategory", "Tap BUILDINGS.");
        Ok(_expansions, "buildingsOk", Note(_expansions, "buildingsNote", "Buildings strengthen the tile they stand on."));
        Note(_expansions, "buyRadialNote", "Buy a Temple.");
        Note(_expansions, "placeRadialNote", "Tap one of your tiles to build it on.");
        Note(_expansions, "openProperties", "Once it stands, tap the temple's tile to see its upgrades.");
        Ok(_expansions, "propertiesOk", Note(_expansions, "propertiesNote", "Upgrades make a building stronger."));
        Note(_expansions, "weaponsCategory", "Tap WEAPONS.");
        Ok(_expansions, "weaponsOk", Note(_expansions, "weaponsNote", "Weapons strike the other religions' tiles."));
        Ok(_expansions, "finalRadialOk", Note(_expansions, "finalRadialNote", "Now you know the buildings menu."));
        // upgradesTweenRoot is made inactive, with no tweens added here.
        SceneSetup.Field(_expansions, "upgradesTweenRoot", null, false);

        TreeViewState _treeView = State<TreeViewState>(_tutorial, _expansions);
        SceneSetup.Set(_treeView, "godTokens", _tokens);
        Ok(_treeView, "godTokensOk", Note(_treeView, "showGodTokens", "God tokens appear on the globe from time to time."));
        Note(_treeView, "collectTokenNote", "Tap the god token to collect it.");
        Note(_treeView, "openTreeView", "Open the religion tree.");
        SceneSetup.Set(_treeView, "treeViewButton", _treeButton);
        Ok(_treeView, "treeViewGeneralNoteOk", Note(_treeView, "treeViewGeneralNote", "God tokens buy the items of your religion's tree."));
        Ok(_treeView, "expandingNoteOk", Note(_treeView, "expandingNote", "Each item bought opens the ones below it."));
        Note(_treeView, "purchaseNote", "Buy Faith with your god token.");
        // This is the same buy button TreeSetup.Build stored, so Build must have run first.
        SceneSetup.Set(_treeView, "buyButton", _tree.buyButton);
        Ok(_treeView, "viewOtherNoteOk", Note(_treeView, "viewOtherNote", "Any item shows what it gives before you buy it."));
        Note(_treeView, "selectOtherNote", "Tap Scripture.");
        // Children[1] is Scripture, the second child in TreeSetup's tree. Reordering those
        // children would make the state wait on a node the note does not name.
        SceneSetup.Set(_treeView, "selectNode", SceneSetup.Get<TreeViewObject>(_tree, "rootNode").Children[1].gameObject);
        Ok(_treeView, "selectedNoteOk", Note(_treeView, "selectedNote", "Its cost and what it gives show here."));
        Ok(_treeView, "previewNoteOk", Note(_treeView, "previewNote", "The preview button shows the other religions' trees."));
        Ok(_treeView, "lastNoteOk", Note(_treeView, "lastNote", "Come back whenever you have tokens to spend."));
        Note(_treeView, "closeNote", "Close the tree.");
        SceneSetup.Field(_treeView, "descriptionRootAnim", null, false);

        GeneralInformationsState _general = State<GeneralInformationsState>(_tutorial, _treeView);
        // timeScale gets the slider's GameObject, while timeSlider gets the UISlider itself.
        SceneSetup.Set(_general, "timeScale", _slider.gameObject);
        SceneSetup.Set(_general, "save", _save);
        SceneSetup.Set(_general, "timeSlider", _slider);
        Ok(_general, "statisticsOk", Note(_general, "statisticsNote", "The statistics button compares the religions."));
        Ok(_general, "saveOK", Note(_general, "saveNote", "Save keeps your game for later."));
        Ok(_general, "scaleNoteOK", Note(_general, "scaleNote", "Move the time slider to make the days pass faster."));
        Ok(_general, "endNoteOk", Note(_general, "endNote", "That's all. Spread your faith over the globe!"));
        return _tutorial;
    }

    /// <summary>
    /// A state under the tutorial, inactive until the state machine changes to it: the first state, or the
    /// previous one's next.
    /// </summary>
    private static T State<T>(TutorialManager _tutorial, ABaseTutorialState _previous) where T : ABaseTutorialState
    {
        // Named after its type, such as "TreeViewState", and made inactive.
        T _state = SceneSetup.Make<T>(typeof(T).Name, _tutorial.transform, false);
        // The cast gives both sides of ?? the type Component. For example,
        // State<TilePlacementState>(_tutorial, _globe) writes _globe.nextState, while
        // State<GlobeManipulationState>(_tutorial, null) writes the manager's firstState.
        SceneSetup.Set(_previous ?? (Component)_tutorial, _previous == null ? "firstState" : "nextState", _state);
        return _state;
    }

    /// <summary>
    /// A note with its text, off screen until its group 10 tween slides it in; group 9 slides it out.
    /// </summary>
    private static GameObject Note(ABaseTutorialState _state, string _field, string _text, bool _active = true)
    {
        // _active defaults to true; only the first globe notes pass false.
        GameObject _note = SceneSetup.Field(_state, _field, null, _active);
        // Placed at the start of the inward slide, so the note waits off screen until group 10
        // plays.
        _note.transform.localPosition = new Vector3(0f, -2000f, 0f);
        SceneSetup.Slide(_note, 10, new Vector3(0f, -2000f, 0f), Vector3.zero);
        SceneSetup.Slide(_note, 9, Vector3.zero, new Vector3(0f, -2000f, 0f));
        // The text goes on a Label child, not on the note object itself.
        SceneSetup.Make<UILabel>("Label", _note.transform).text = _text;
        return _note;
    }

    /// <summary>
    /// A button on a note, named after its field: the state sees its click.
    /// </summary>
    private static void Ok(ABaseTutorialState _state, string _field, GameObject _note)
    {
        // The button has no target or method. The same name is used for the button object and for
        // the state's field that stores it.
        SceneSetup.Set(_state, _field, SceneSetup.Button(_note.transform, _field, null, null).gameObject);
    }
}

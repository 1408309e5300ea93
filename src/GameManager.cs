/*
 * Drives the game lifecycle around one shared map, game and state machine. StartNew and
 * StartTutorial create a LocalGame and ask the map generator for a globe. GenerationHandler,
 * subscribed in Awake to the generator's event, builds tiles, religions, players and the action
 * state machine. LoadMap rebuilds the same pieces from PlayerPrefs, and SaveMap writes them back.
 * FlushCurrentGame tears all of it down before RestartGame or BackToMenu reloads the Preloader
 * scene. Update forwards frames to the state machine only while a game exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main entry point to manage main controllers, map, buildings, religions, etc.
/// </summary>
[RequireComponent(typeof(WorldMap))]
[RequireComponent(typeof(MapGenerator))]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// This is set by the first Awake and cleared by PreloaderLoaded, so each scene load registers
    /// one instance.
    /// </summary>
    private static GameManager _instance;

    [SerializeField]
    private GameObject waterGlobe;

    [SerializeField]
    private TreeViewController treeView;

    [SerializeField]
    private BuildingsManager buildingsManager;

    [SerializeField]
    private FirewallManager firewallsManager;

    [SerializeField]
    private TutorialManager tutorialManager;

    [SerializeField]
    private StatisticsManager statisticsManager;

    [SerializeField]
    private GodTokensManager godTokensManager;

    [SerializeField]
    private WeaponAttacksManager weaponAttacksManager;

    private DifficultyLevel difficultyLevel = DifficultyLevel.NORMAL;

    private ReligionsManager religionsManager;
    
    private WorldMap worldMap;
    private MapGenerator generator;

    private CoinsManager coinsManager;

    /// <summary>
    /// Globe subdivision depth of the current map. It is saved so LoadMap can rebuild the same
    /// globe.
    /// </summary>
    private int recursionLevel;

    private ActionStateMachine actionsStateMachine;

    private GameSettings gameSettings;

    private AGame currentGame;
    
    /// <summary>
    /// Real time at which LoadMap starts restoring the map. RadialExpansion places visuals created
    /// within 2 seconds of it closer to the surface.
    /// </summary>
    public float gameStartTime;

    private GameScore score;

    [SerializeField]
    private GameObject expansionRenderer;

    [SerializeField]
    private GameObject radialExpansionRenderer;

    #region Public Implementation
    /// <summary>
    /// Gets the singleton instance.
    /// </summary>
    public static GameManager Instance { get { return _instance; } }

    /// <summary>
    /// Gets or sets the gold.
    /// </summary>
    public int Gold { get; set; }

    /// <summary>
    /// Gets the score.
    /// </summary>
    /// <value>The score.</value>
    public GameScore Score { get { return this.score; } }

    /// <summary>
    /// Gets a value indicating whether this instance is tutorial.
    /// </summary>
    /// <value><c>true</c> if this instance is tutorial; otherwise, <c>false</c>.</value>
    public bool IsTutorial { get { return this.tutorialManager.IsTutorial; } }

    /// <summary>
    /// The expansion renderer.
    /// </summary>
    public GameObject ExpansionRenderer { get { return this.expansionRenderer; } }

    public WeaponAttacksManager AttacksManager { get { return this.weaponAttacksManager; } }

    /// <summary>
    /// The radial expansion renderer.
    /// </summary>
    public GameObject RadialExpansionRenderer { get { return this.radialExpansionRenderer; } }

    /// <summary>
    /// The current game.
    /// </summary>
    public AGame CurrentGame { get { return this.currentGame; } }

    /// <summary>
    /// Player belonging to this client.
    /// </summary>
    public Player Player { get { return this.currentGame.PlayersManager.GetLocalPlayer(); } }

    /// <summary>
    /// Gets the game settings.
    /// </summary>
    /// <value>The difficulty settings.</value>
    public GameSettings DifficultySettings { get { return this.gameSettings; } }

    /// <summary>
    /// Gets the difficulty level.
    /// </summary>
    /// <value>The difficulty level.</value>
    public DifficultyLevel MainDifficultyLevel { get { return this.difficultyLevel; } }

    /// <summary>
    /// Gets the religions manager.
    /// </summary>
    /// <value>The religions manager.</value>
    public ReligionsManager ReligionsManager { get { return this.religionsManager; } }

    /// <summary>
    /// The actions state machine.
    /// </summary>
    public ActionStateMachine ActionsStateMachine { get { return this.actionsStateMachine; } }

    /// <summary>
    /// Gets the world map.
    /// </summary>
    /// <value>The map.</value>
    public WorldMap Map { get { return this.worldMap; } }

    /// <summary>
    /// The coins manager.
    /// </summary>
    /// <value>The coins manager.</value>
    public CoinsManager CoinsManager { get { return this.coinsManager; } }

    /// <summary>
    /// The god tokens manager.
    /// </summary>
    /// <value>The god tokens manager.</value>
    public GodTokensManager GodTokensManager { get { return this.godTokensManager; } }

    /// <summary>
    /// Is the expansion placed?
    /// </summary>
    public bool ExpansionPlaced { get; set; }

    /// <summary>
    /// Updates the gold.
    /// </summary>
    public void UpdateGold()
    {
        // Reads the gold of religion 1 only.
        this.Gold = this.religionsManager.GetReligionGold(1);
    }

    /// <summary>
    /// Verifies the GUI being clicked.
    /// </summary>
    /// <param name="_gui"></param>
    /// <returns></returns>
    public bool VerifyGUIClicked(GameObject _gui)
    {
        if (this.actionsStateMachine == null)
        {
            // With no running game there is no state machine, so every GUI click is allowed.
            return true;
        }

        return this.actionsStateMachine.GUIClicked(_gui);
    }

    /// <summary>
    /// Sets the new time interval.
    /// </summary>
    /// <param name="_value"></param>
    public void ChangeTimeInterval(float _value)
    {
        this.worldMap.TimeInterval = _value;
    }

    /// <summary>
    /// Changes the map visual.
    /// </summary>
    /// <param name="_visual">Visual.</param>
    public void ChangeVisual(MapVisual _visual)
    {
        this.worldMap.ChangeVisual(_visual);
        if (this.actionsStateMachine != null)
        {
            this.actionsStateMachine.RefreshVisuals();
        }
    }

    /// <summary>
    /// Changes the difficulty level between predefined levels.
    /// </summary>
    public void ChangeDifficulty()
    {
        // Cycles through three levels; value 2 wraps back to 0.
        this.difficultyLevel = (DifficultyLevel)(((int)this.difficultyLevel + 1) % 3);
        this.SetCurrentMainDifficulty();
    }

    /// <summary>
    /// Sets the current main difficulty (EASY/NORMAL/HARD).
    /// </summary>
    public void SetCurrentMainDifficulty()
    {
        this.gameSettings.CPUPlayers = DifficultyLevelSettings.GetReligionsForDifficultyLevel(this.difficultyLevel);
        // MapSize stores the recursion level minus 4, and StartNew adds the 4 back. For example,
        // recursion level 5 is kept as MapSize 1 and generated again with depth 5.
        this.gameSettings.MapSize = DifficultyLevelSettings.GetRecursionLevelForDifficultyLevel(this.difficultyLevel) - 4;
        this.gameSettings.SetCPUDifficultyLevels(this.difficultyLevel);
    }

    /// <summary>
    /// Starts the tutorial.
    /// </summary>
    public void StartTutorial()
    {
        // The tutorial pins two difficulty slots to 0.33. It uses four players and fixed
        // generation arguments, ignoring CPUPlayers and MapSize.
        this.gameSettings.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_1, 0.33f);
        this.gameSettings.SetPlayerDifficultyLevel((int)PlayerIndex.PLAYER_2, 0.33f);

        this.tutorialManager.ActivateTutorial();
        this.currentGame = new LocalGame();
        
        this.currentGame.Initialize(4);
        this.generator.Generate(2, 5);

        // Score Report
        if (ServerScoreManager.Instance != null)
        {
            // Reports a starting score of 0 with the normalized difficulty of each CPU slot.
            ServerScoreManager.Instance.ReportScore(0, this.gameSettings.GetPlayerDiffLevelsNormalized());
        }
    }

    /// <summary>
    /// Starts the game from the beginning.
    /// </summary>
    public void StartNew()
    {
        this.ExpansionPlaced = false;
        // currentGame must exist before generation because GenerationHandler asks it for player
        // types. The count is two human slots plus CPUPlayers; for example, 2 CPUs give four
        // players typed P1, P2, CPU, CPU.
        this.currentGame = new LocalGame();
        
        this.currentGame.Initialize(2 + this.gameSettings.CPUPlayers);
        this.generator.Generate(this.gameSettings.CPUPlayers, this.gameSettings.MapSize + 4);

        // Score Report
        if (ServerScoreManager.Instance != null)
        {
            ServerScoreManager.Instance.ReportScore(0, this.gameSettings.GetPlayerDiffLevelsNormalized());
        }
    }

    public void RestartGame()
    {
        FlushCurrentGame();
        this.ExpansionPlaced = false;

        // Settings survive the scene reload through static Preloader fields. A copy is stored
        // because this manager is torn down, and Start reads the flag back to begin a new game.
        Preloader.Restarting = true;
        Preloader.GameSettings = new GameSettings(gameSettings);

        Application.LoadLevel("Preloader");
    }

    /// <summary>
    /// Backs to main menu.
    /// </summary>
    public void BackToMenu()
    {
        FlushCurrentGame();

        this.waterGlobe.SetActive(false);
        Application.LoadLevel("Preloader");
    }
    
    /// <summary>
    /// Flush all current data.
    /// </summary>
    private void FlushCurrentGame()
    {
        // Clears all Map Content
        this.worldMap.StopGame();
        // Running map, firewall and attack processes are stopped before players and sync data are
        // disposed.
        this.firewallsManager.EndProcess();
        this.weaponAttacksManager.EndProcess();

        this.currentGame.PlayersManager.DisposePlayers();
        Sync.getInstance().Flush();

        this.currentGame = null;

        // Flushes Old Data
        this.religionsManager = null;
        
        HUDController.Instance.ReleaseMap(this.worldMap);
        this.worldMap.FlushData();

        // The active state is cleared before the machine is dropped. Once it is null, Update and
        // VerifyGUIClicked treat the game as inactive.
        this.actionsStateMachine.ChangeState(null);
        this.actionsStateMachine = null;

        coinsManager.FlushData();

        this.generator.DestroyMap();
        this.treeView.Restart();

        this.godTokensManager.Reset();

        InfoLog.ClearLog();

        this.score.Reset();

        // Forces a collection and unloads assets no longer referenced, now that the map and game
        // objects are released.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        // Standard values
        HUDController.Instance.Day = 0;
        // HUD counters return to a new game's starting values, such as 110 gold and one god token.
        HUDController.Instance.TimeUpdate = 0;
        HUDController.Instance.GodTokens = 1;
        HUDController.Instance.Gold = 110;
    }

    /// <summary>
    /// Loads the game.
    /// </summary>
    public void LoadMap()
    {
        // Settings are rebuilt from saved data, and the count stored under RELIGIONS sizes the
        // game.
        this.gameSettings = new GameSettings();
        this.gameSettings.Load();

        this.recursionLevel = PlayerPrefs.GetInt("RECURSION_LEVEL");
        this.currentGame = new LocalGame();
        
        this.currentGame.Initialize(PlayerPrefs.GetInt("RELIGIONS"));

        Globe _globe = this.generator.GenerateGlobe(this.recursionLevel);
        List<MapTile> _tiles = new List<MapTile>();

        // Neighbours are linked only in the second loop, after every tile exists, so each lookup
        // can find its neighbour.
        for (int i = 0; i < _globe.GlobeTiles.Count; i++)
        {
            _tiles.Add(new MapTile(i, worldMap, _globe.GlobeTiles[i]));
        }

        foreach (MapTile _tile in _tiles)
        {
            _tile.AssignNeighbours();
        }

        this.worldMap.MapTiles = _tiles;

        // An empty player type list is passed because religion data comes from Load rather than
        // from the current game.
        this.religionsManager = new ReligionsManager(new List<int>());
        this.religionsManager.Load(treeView);

        this.gameStartTime = Time.realtimeSinceStartup;
        this.worldMap.Load();

        this.worldMap.InitialRefresh();
        this.godTokensManager.Load();
        this.godTokensManager.Begin();

        this.score.Load();

        this.actionsStateMachine = new ActionStateMachine(worldMap);
        // Loaded games resume in the idle state, skipping the starting-tile selection used for new
        // games.
        this.actionsStateMachine.ChangeState(new IdleActionState(this.actionsStateMachine));

        InputManager.Instance.ActionStateMachine = this.actionsStateMachine;

        // Listeners are notified once tiles, religions and the state machine exist, and before
        // buildings are restored and the HUD is connected.
        NotifyMapPrepared();

        this.buildingsManager.Restore();

        HUDController.Instance.ConnectToMap(this.worldMap);

        this.waterGlobe.SetActive(true);

        this.weaponAttacksManager.Load();
        this.weaponAttacksManager.Begin();

        this.currentGame.PlayersManager.InitializePlayers();
        this.currentGame.UpdateTurn();
        HUDController.Instance.ShowVisualSwitches();

        if (PlayerPrefs.HasKey("EXPANSION_PLACED"))
        {
            // Without the saved key, ExpansionPlaced keeps its current value.
            this.ExpansionPlaced = (PlayerPrefs.GetInt("EXPANSION_PLACED", 0) == 0) ? false : true;
        }

        Debug.Log("GameLoaded");
    }

    /// <summary>
    /// Saves the game.
    /// </summary>
    public void SaveMap()
    {
        // Each part writes its own PlayerPrefs keys, and PlayerPrefs.Save then flushes them all to
        // disk together.
        PlayerPrefs.SetInt("RECURSION_LEVEL", this.recursionLevel);

        this.worldMap.Save();
        this.religionsManager.Save();
        this.gameSettings.Save();
        this.godTokensManager.Save();
        this.weaponAttacksManager.Save();

        this.score.Save();

        PlayerPrefs.SetInt("EXPANSION_PLACED", this.ExpansionPlaced ? 1 : 0);

        PlayerPrefs.Save();

        InfoLog.AddLogItem(LogType.INFO, "Game saved", 0);
        Debug.Log("GameSaved");
    }
    #endregion

    #region Unity Implementation
    private void Update()
    {
        // The state machine exists only while a game runs, so Update does nothing in menus.
        if (this.actionsStateMachine != null)
        {
            actionsStateMachine.Update();
        }
    }

    private void Awake()
    {
        // Only the first instance sets up the managers. A later instance in the same scene still
        // reaches the web service check and hides the globe.
        if (_instance == null)
        {
            _instance = this;
            this.score = new GameScore();

            this.worldMap = this.GetComponent<WorldMap>();
            this.worldMap.Initialize();

            this.generator = this.GetComponent<MapGenerator>();
            this.generator.OnMapGenerated += GenerationHandler;

            this.firewallsManager.Initialize();

            this.coinsManager = new CoinsManager();
            this.coinsManager.Initialize();

            this.statisticsManager.Initialize();
            this.tutorialManager.Initialize();

            this.treeView.Initialize();
            this.buildingsManager.Initialize();

            this.gameSettings = new GameSettings();
        }

        // Creates the score web service from resources when none exists yet.
        if (ServerScoreManager.Instance == null)
        {
            Instantiate(Resources.Load("WebService"));
        }

        // Disable all visuals until loaded
        this.waterGlobe.SetActive(false);
    }

    private void Start()
    {
        // Google Auth
        GooglePlayServicesWrapper.Initialize();
        GooglePlayServicesWrapper.Authenticate(null);

        // RestartGame sets this flag before reloading. The stored settings are copied again, the
        // menu is hidden and a new game starts at once.
        if (Preloader.Restarting)
        {
            this.gameSettings = new GameSettings(Preloader.GameSettings);

            Preloader.Restarting = false;
            MainMenuController.Instance.HideMainMenu();
            this.StartNew();
        }
    }

    /// <summary>
    /// Runs when the generator reports a finished globe. The order matters: tiles and neighbours
    /// come first, then religions built from the current game's player types, then terrain,
    /// population and religion data, then players, the state machine, buildings and the HUD.
    /// </summary>
    private void GenerationHandler(Globe _globe, int _religions)
    {
        List<MapTile> _tiles = new List<MapTile>();

        for (int i = 0; i < _globe.GlobeTiles.Count; i++)
        {
            _tiles.Add(new MapTile(i, worldMap, _globe.GlobeTiles[i]));
        }

        foreach (MapTile _tile in _tiles)
        {
            _tile.AssignNeighbours();
        }

        worldMap.MapTiles = _tiles;
        // Kept so SaveMap can store the depth and LoadMap can regenerate the same globe.
        this.recursionLevel = _globe.RecursionLevel;

        this.religionsManager = new ReligionsManager(this.currentGame.GetPlayerTypes());
        this.religionsManager.CreateTreeData(treeView);
        this.GenerateData(DifficultyLevelSettings.GetTerrainGenerationDataForDifficultyLevel(this.difficultyLevel));

        worldMap.PostGeneration();
        worldMap.InitialRefresh();

        this.currentGame.PlayersManager.InitializePlayers();

        this.actionsStateMachine = new ActionStateMachine(this.worldMap);
        this.weaponAttacksManager.Begin();

        if (this.tutorialManager.IsTutorial)
        {
            // Tutorials use their own state, while normal games start by asking the player to pick
            // a starting tile.
            this.actionsStateMachine.ChangeState(new TutorialActionState(this.actionsStateMachine));
        }
        else
        {
            this.actionsStateMachine.ChangeState(new InitialTileSelectionState(this.actionsStateMachine));
            HUDController.Instance.ShowStartInfo(() => { ScreenNote.Show("Select your starting position."); });  
        }

        InputManager.Instance.ActionStateMachine = this.actionsStateMachine;

        this.NotifyMapPrepared();
        
        this.buildingsManager.Restore();

        HUDController.Instance.ConnectToMap(this.worldMap);

        this.waterGlobe.SetActive(true);
    }
    #endregion

    #region Actions
    /// <summary>
    /// Raised when a map is ready, both after generation and after loading.
    /// </summary>
    public System.Action OnMapPrepared;
    private void NotifyMapPrepared()
    {
        if (this.OnMapPrepared != null)
        {
            this.OnMapPrepared();
        }
    }
    #endregion

    #region Map Generation
    private void GenerateData(TerrainGenerationData _terrainData)
    {
        // Terrain comes first, then population, which also returns the tiles used for religion
        // placement. Religions are then placed with ReligionsCount minus 2; for example, four
        // religions pass 2.
        Generator.GenerateTerrainData(ref this.worldMap, _terrainData);
        List<MapTile> _tiles;
        Generator.GeneratePopulationData(ref this.worldMap, out _tiles);
        Generator.GenerateReligions(ref this.worldMap, this.religionsManager.ReligionsCount - 2, _tiles);
    }
    #endregion

    public static void PreloaderLoaded()
    {
        // Clears the singleton so the next GameManager to Awake sets itself up.
        _instance = null;
    }
}

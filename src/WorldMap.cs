/*
 * Drives the world simulation as a frame-based state machine over tilesArray, alongside a
 * staggered redraw of tile visuals. updateState runs through 0 to 6: tile calculations in batches,
 * a wait for timeInterval and player actions, tile state switching and religion updates, then the
 * daily HUD and expansion update with OnWorldUpdated, then the flush of queued building
 * destruction. Begin starts a new game and Load resumes one; both reset the cycle through
 * justBegun. StopGame and CheckForGameEnd halt it by clearing hasBegun. Static fields carry the
 * loop flags and averagePopulation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

[RequireComponent(typeof(MapGenerator))]
public class WorldMap : MonoBehaviour
{
		public static float averagePopulation;
		
		public event Action OnWorldUpdated;
		public event Action<MapVisual> OnVisualChanged;

		private MapTile[] tilesArray;
		private bool updateVisuals = true;
		float fpsMaintainigInterval;
		
		int dayNo = 0;

		[SerializeField]
		UnityEngine.GameObject buildingReference;

		private Thread worldLoopThread;
		float timerUpdate = 0;
		private float timeInterval = 1.0f;
		
		ManualResetEvent eventBlocker = new ManualResetEvent(false);
		
		static bool appQuitting = false;
		private static bool hasBegun = false;
		
		private ExpansionManager expansionManager;
		private ExpansionType currentType;
		
		// Game logic stuff
		private MapVisual currentVisual = MapVisual.RELIGION;
		private static bool justBegun = false;
		private static object stateLock = new object();
		/// <summary>
		/// Step of the world cycle. After state 0 ends, one pass takes about four frames: 2 then 3
		/// to 4, then the state 4 day update, then 5 then 6 then back to 0.
		/// </summary>
		private static int updateState = 0;
		private static bool updatedUnity = false;
		/// <summary>
		/// Tiles queued by AddToDestroyBuildings, emptied in state 6 with DestroyBuildings(true,
		/// -1).
		/// </summary>
		private List<MapTile> destroyBuildingsList = new List<MapTile>();

		//Visual refresh
		private int visualUpdateStep = 10;
		private int visualUpdateIndex;
		private bool needFullRedraw;


		private int tilesPerFrame = 30;
		private float calculationsTime = 0.1f;
		private int tilesTotal;
		private int tilesIndex;

		private List<MapTile> mapTiles = new List<MapTile>();
		public List<MapTile> MapTiles
		{
				get
				{ 
						return mapTiles; 
				}
				set
				{
					mapTiles = value;
					// tilesArray is a copy taken here, so tiles added to the list later are not
					// seen by the loops that use the array.
					tilesArray = mapTiles.ToArray();
				}
		}

		private List<MapTile> mapTilesWithoutWater = new List<MapTile>();
		public List<MapTile> MapTilesWithoutWater
		{
			get
			{ 
				return mapTilesWithoutWater; 
			}
			set
			{
				mapTilesWithoutWater = value;
			}
		}

		public bool UpdateVisuals {
				get { return updateVisuals; }
				set { updateVisuals = value; }
		}

		public int DayNo
		{
				get { return dayNo; }
		}

		public MapVisual CurrentVisual
		{
				get { return currentVisual; }
				private set
				{
						currentVisual = value;
						NotifyVisualChanged(currentVisual);	
				}
		}

		public float TimeInterval
		{
				get { return timeInterval; }
				set
				{
						timeInterval = value;

						// Keeps a day's worth of calculations the same size: an interval of 0.5
						// gives 60 tiles per frame. Begin and Load assign timeInterval directly,
						// leaving tilesPerFrame as it was.
						tilesPerFrame = (int)(30 * ( 1.0f / timeInterval));

						Debug.Log("tilesPerFrame " + tilesPerFrame);
				}
		}

		public ExpansionManager ExpansionManager
		{
				get { return expansionManager; }
		}

		public bool HasBegun {
			get { return hasBegun; }
		}

		
		/// <summary>
		/// Same walk as GetMapArea, but tiles of _exludeReligionId are still walked through while
		/// never being added.
		/// </summary>
		public static void GetMapAreaOtherThanReligion (ref HashSet<MapTile> area, MapTile _tile, int _w, int _exludeReligionId)
		{
			if (_w <= 0)
				return;

			HashSet<MapTile> _checkedTiles = new HashSet<MapTile>();
			_checkedTiles.Add(_tile);
			
			List<MapTile> _neighbours = _tile.GetNeighbours();

			foreach (MapTile _t in _neighbours) {
				if (_t.Population.population > 0) {
					if (!area.Contains(_t) && _t.ReligionId != _exludeReligionId) {
						area.Add(_t);
					}

					if (!_checkedTiles.Contains(_t)) {
						_checkedTiles.Add(_t);
						GetMapAreaOtherThanReligion(ref area, _t, _w - 1, _exludeReligionId);
					}
				}
			}
		}
		
		/// <summary>
		/// Walks outward from _tile through neighbours with population above zero, up to _w steps,
		/// adding each one reached. The start tile itself is not added. With _w 1 only populated
		/// direct neighbours are added, because the inner call gets 0 and returns.
		/// </summary>
		public static void GetMapArea (ref HashSet<MapTile> area, MapTile _tile, int _w)
		{
			if (_w <= 0)
				return;
				
			HashSet<MapTile> _checkedTiles = new HashSet<MapTile>();
			_checkedTiles.Add(_tile);

			List<MapTile> _neighbours = _tile.GetNeighbours();

			foreach (MapTile _t in _neighbours) {
				if (_t.Population.population > 0) {
					if (!area.Contains(_t)) {
						area.Add(_t);
					}

					if (!_checkedTiles.Contains(_t)) {
						_checkedTiles.Add(_t);
						GetMapArea(ref area, _t, _w-1);
					}
				}
			}
		}

		public void GetPossiblePlacementTiles (ref HashSet<MapTile> area, int _religionId, int _size) {
			foreach (MapTile _t in tilesArray) {
				if (_t.ReligionId == _religionId && _t.IsTilePossibleToPlace(_size)) {
					area.Add(_t);
				}
			}
		}

		public bool HasReligionFreePlacementTiles (int _religionId, int _size) {
			foreach (MapTile _t in tilesArray) {
				if (_t.ReligionId == _religionId && _t.IsTilePossibleToPlace(_size)) {
					return true;
				}
			}

			return false;
		}

		public void AddToDestroyBuildings (MapTile _tile) {
			destroyBuildingsList.Add(_tile);
		}

		public void Initialize ()
		{
				CurrentVisual = MapVisual.RELIGION;
				expansionManager = new ExpansionManager();
				
				GameTime.Restart();
		}
		
		public void Save () {
			
			PlayerPrefs.SetString("WORLD_DATA", SaveHelper.BuildStringData(new object[]{dayNo, averagePopulation}));
			
			expansionManager.Save();

			foreach (MapTile _t in tilesArray) {
				_t.Save();
			}
		}
		
		public void Load () {
			
			string[] _data = SaveHelper.ExtractStringData(PlayerPrefs.GetString("WORLD_DATA"));
			
			// Tiles are loaded and redrawn first, and buildings are added in a second pass once
			// every tile has its data.
			dayNo = int.Parse(_data[0]);
			averagePopulation = float.Parse(_data[1]);
			
			int _id = 0;

			foreach (MapTile _t in tilesArray) {
				_t.Load(_id);
				_t.UpdateVisual(currentVisual);
				_id++;
			}
			
			foreach (MapTile _t in tilesArray) {
				if (_t.BuildingID >= 0) {
					_t.AddBuilding(BuildingsManager.Instance.GetBuildingModel(_t.BuildingID));
				}
			}
			
			expansionManager.Load(mapTiles);

			// justBegun makes the first RunWorldLoop restart the cycle at state 0 and makes Update
			// skip its timer this frame.
			justBegun = true;	
			updatedUnity = true;

			hasBegun = true;
			timerUpdate = 0;
			timeInterval = 1.0f;

			Sync.getInstance().CurrentTurn = 0;
			ClassifyTilesToReligions(GameManager.Instance.ReligionsManager);
			GetNonWaterTiles();
			
			tilesTotal = tilesArray.Length;
			tilesIndex = 0;

			eventBlocker.Set();

			CurrentVisual = MapVisual.RELIGION;

			if (PerformanceProfiler.IsHighEnd) {
				visualUpdateStep = 25;
			}
		}

		public void PostGeneration () {
			expansionManager.CreateNaturalExpansions(mapTiles);
		}
		
		public void Begin ()
		{
				hasBegun = true;
				
				justBegun = true;
				updateState = 0;
				updatedUnity = true;

				dayNo = 0;
				Sync.getInstance().CurrentTurn = 0;
				timerUpdate = 0;
				timeInterval = 1.0f;
				destroyBuildingsList.Clear();

				Debug.Log("ON BEGIN!");

				GetNonWaterTiles();
				tilesTotal = tilesArray.Length;
				tilesIndex = 0;
				ClassifyTilesToReligions(GameManager.Instance.ReligionsManager);

				eventBlocker.Set();

				InfoLog.AddLogItem(LogType.INFO, "Everything begins", 0);
		}

		private void GetNonWaterTiles () {
			foreach (MapTile _t in tilesArray) {
				if (!_t.IsWater()) {
					// Appends without clearing; FlushData is what empties this list.
					mapTilesWithoutWater.Add(_t);
				}
			}
		}
		
		public void InitialRefresh()
		{
				UpdateVisuals = true;
				// Switching away first stops ChangeVisual from returning early when the visual is
				// already RELIGION, so every tile is redrawn.
				ChangeVisual(MapVisual.WEALTH);
				ChangeVisual(MapVisual.RELIGION);
		}

		public void ClassifyTilesToReligions(ReligionsManager _religionsManager)
		{
				foreach (MapTile _tile in tilesArray) {
						_religionsManager.AddReligionTile(_tile.ReligionId, _tile);
				}
		}
		
		public void ChangeVisual(MapVisual _newVisual)
		{
				// NONE is treated as RELIGION, and asking for the current visual does nothing.
				if (_newVisual == MapVisual.NONE)
						_newVisual = MapVisual.RELIGION;

				if (_newVisual == currentVisual)
						return;

				foreach (MapTile _tile in tilesArray) {
						_tile.UpdateVisual(_newVisual);
				}

				CurrentVisual = _newVisual;
		}

		private void RunWorldLoop ()
		{

				int _measure = 0;

				if (!appQuitting) {
						if (justBegun) {
								updateState = 0;
								justBegun = false;
						}

						if (updateState == 0) { //Update map tiles calculations

								_measure = Environment.TickCount;

								ReligionsManager _rm = GameManager.Instance.ReligionsManager;

								
								// Processes up to tilesPerFrame + 1 tiles, clamped to the end:
								// with 100 tiles, 30 per frame and index 90, tiles 90..99 run and
								// the index wraps to 0, ending the state.
								int _end = tilesIndex + tilesPerFrame;

								if (_end >= tilesTotal) {
									_end = tilesTotal - 1;
								}

								for (int i = tilesIndex; i <= _end; i++) {
									tilesArray[i].PerformCalculations(_rm);
								}

								tilesIndex = _end + 1;
								
								if (tilesIndex >= tilesTotal) {
									tilesIndex = 0;
								}
								
								if (tilesIndex == 0) { //Finished
									// Only the final batch is timed, since _measure is taken in
									// this same call. If that time exceeds timeInterval, the
									// interval is raised and days pass more slowly.
									calculationsTime = (Environment.TickCount - _measure) / 1000.0f;

									// Do we have to slow down the game?
									if (timeInterval < calculationsTime) {
										timeInterval = calculationsTime;
									}
									
									updateState++;						
								}
						}

						else if (updateState == 2) { //Update what should be updated
								foreach (MapTile _tile in tilesArray) {
										_tile.SwitchState();
								}

								GameManager.Instance.ReligionsManager.UpdateReligions();

								updateState++;
						}

						else if (updateState == 5) { // Wait until unity updates
								updateState++;
						}
						
						updatedUnity = false;

				}
				

		}
		
		private void Update ()
		{
				expansionManager.UpdateVisuals();

				
				if (hasBegun) {
					if (updateState != 3 && updateState != 4) {
						RunWorldLoop();
					}
					else {
						updatedUnity = false;
					}
				}

				// Nothing below runs before a game starts or on the frame the cycle was reset.
				if (!hasBegun || justBegun)
						return;
				
				timerUpdate += GameTime.DeltaTime;

				if (GameTime.TimeScale > 0 && !updatedUnity) {
					
					// A day starts only once timerUpdate reaches timeInterval and
					// Sync.processPlayerActions returns true.
					if (updateState == 1 && timerUpdate >= timeInterval && Sync.getInstance().processPlayerActions()) { //Update tiles and effects
							updateState++;
					}
					else if (updateState == 4) { //Update HUD
					
						UpdateHUD();
						expansionManager.Update();

						NotifyWorldMapUpdated();
					
						dayNo++;
						// Subtracting rather than zeroing carries any overshoot into the next day.
						timerUpdate -= timeInterval;
					
						GameManager.Instance.CurrentGame.UpdateTurn();
						
						CheckForGameEnd();
						
						updateState++;
					}
					else if (updateState == 6) {
							//Destroy buildings accumulated in list

							if (destroyBuildingsList.Count > 0) {
								foreach (MapTile _t in destroyBuildingsList) {
									_t.DestroyBuildings(true, -1);
								}

								destroyBuildingsList.Clear();
							}

							updateState = 0;
					}

					updatedUnity = true;
					// State 3 needs nothing here; it moves to 4 so the day update runs on the
					// following frame.
					if (updateState == 3) {
						updateState++;
					}
				}
		}
		
		public void StopGame()
		{
				hasBegun = false;
				StopAllCoroutines();

				if (worldLoopThread != null)
						lock (stateLock) {
								eventBlocker.Reset();
						}
		}
		
		public void FlushData () {
				expansionManager.FlushData();

				mapTiles.Clear();
				tilesArray = null;

				mapTilesWithoutWater.Clear();
				
				timerUpdate = 0;
				GameTime.Restart();
		}

		private void CheckForGameEnd () {

			// The game is lost when religion 1 has no tiles left, and won when every other
			// religion is destroyed. Both clear hasBegun and report 1 or 2 to the score server
			// when one exists.
			if (GameManager.Instance.ReligionsManager.GetReligionTilesCount(1) == 0) {
				hasBegun = false;
					
				EndScreen.SetupScore(GameManager.Instance.Score);
				EndScreen.ShowGameOver(GameEnd);

				if (ServerScoreManager.Instance != null) {
					ServerScoreManager.Instance.ReportScore(1, GameManager.Instance.DifficultySettings.GetPlayerDiffLevelsNormalized());
				}
			}
			else if (GameManager.Instance.ReligionsManager.OtherReligionsDestroyed()) {
				hasBegun = false;

				GameManager.Instance.Score.CalculateFinalScore(dayNo);
				
				EndScreen.SetupScore(GameManager.Instance.Score);
				EndScreen.ShowVictory(GameEnd);

				if (ServerScoreManager.Instance != null) {
					ServerScoreManager.Instance.ReportScore(2, GameManager.Instance.DifficultySettings.GetPlayerDiffLevelsNormalized());
				}

				GooglePlayServicesWrapper.ReportScore(GameManager.Instance.Score.FinalScore);
				GooglePlayServicesWrapper.ReportAchievement(GooglePlayServicesWrapper.GetAchievementLevelID(GameManager.Instance.Score.FinalDifficulty), 100f, null);
			}
		}

		/// <summary>
		/// Called back by the end screen: true restarts the game, false returns to the menu.
		/// </summary>
		private void GameEnd(bool _result) {
			lock (stateLock) {
					eventBlocker.Reset();
			}
			if (_result) {
					GameManager.Instance.RestartGame();
			}
			else {
					GameManager.Instance.BackToMenu();
			}
		}

		private void LateUpdate ()
		{
				if (appQuitting)
						return;

				// While redraws are off, the next enabled frame redraws every tile at once.
				if (!UpdateVisuals) {
						needFullRedraw = true;
						return;
				}

				if (needFullRedraw) {
						needFullRedraw = false;
					
						for (int i = 0; i <  mapTiles.Count; i++) {
								mapTiles[i].UpdateVisual(currentVisual);
						}
				}
				else {
						// Otherwise visualUpdateStep tiles are redrawn per frame in turn: with 95
						// tiles and a step of 10, index 9 draws tiles 90..94 and the index wraps
						// to 0.
						int _start = visualUpdateIndex * visualUpdateStep;
						int _end = (visualUpdateIndex + 1) * visualUpdateStep > mapTiles.Count ?
								mapTiles.Count :
								(visualUpdateIndex + 1) * visualUpdateStep;
					
						for (int i = _start; i < _end; i++) {
							mapTiles[i].UpdateVisual(currentVisual);
						}
					
						visualUpdateIndex++;
					
						if (visualUpdateIndex * visualUpdateStep > mapTiles.Count) {
								visualUpdateIndex = 0;
						}
				}
		}

		private void NotifyWorldMapUpdated () {
			if (OnWorldUpdated != null) {
				OnWorldUpdated();
			}
		}

		private void NotifyVisualChanged (MapVisual _visual) {
				if (OnVisualChanged != null) {
						OnVisualChanged(_visual);
				}
		}

		private void UpdateHUD ()
		{
			HUDController.Instance.Day = dayNo;
			HUDController.Instance.Gold = GameManager.Instance.ReligionsManager.GetReligionGold(1);
			HUDController.Instance.GodTokens = GameManager.Instance.ReligionsManager.GetReligionTokens(1);
		}
		
		private void OnApplicationQuit ()
		{
				if (worldLoopThread != null) {
						appQuitting = true;
						worldLoopThread.Interrupt();
						worldLoopThread.Abort();
				}
		}
}

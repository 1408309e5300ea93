/*
 * A singleton side panel that lists the upgrade levels above a building's current one and lets the
 * player buy the next. Show fills the header, creates one item per higher level, subscribes to the
 * model's progress, end and destroy events, and starts a refresh in Update that re-rates the items
 * against current gold once a second. Hide must follow to unsubscribe and destroy the items.
 * Buying charges gold, queues an upgrade action for the turn and calls the cancel handler. Tiles
 * of religion 1 are treated as local: only they get buy controls and status text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuildingUpgradeViewer : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared by PreloaderLoaded, so it is null before the panel wakes.
	/// </summary>
	private static BuildingUpgradeViewer instance;
	public static BuildingUpgradeViewer Instance { get { return instance; } }

	#region EDITOR
	[SerializeField]
	private BuildingUpgradeItemView itemReference;

	[SerializeField]
	private BuildingUpgradeItemView iPhoneItemReference;

	[SerializeField]
	private TweenPosition showTween;

	private bool isVisible;

	[SerializeField]
	private UILabel buildingName;
	[SerializeField]
	private UILabel currentStats ;
	[SerializeField]
	private UILabel currentLevel;
	[SerializeField]
	private UIProgressBar progressBar;
	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private UISprite splitBar;

	[SerializeField]
	private GameObject mainBackground;
	[SerializeField]
	private GameObject simpleBackground;

	[SerializeField]
	private GameObject cancelButton;
	#endregion

	private List<BuildingUpgradeItemView> itemsGenerated;

	private BuildingModel currentModel;
	private MapTile currentTile;

	private int level;
	private int tempGold;
	private int turn;
	/// <summary>
	/// Set by Upgrade so that the first locked row reads "Wait for upgrade" until the next Show.
	/// </summary>
	private bool justUpgraded;
	private float updateTimer = 0.0f;
	private bool updatingGold = false;

	private Action cancelhandler;

	void Awake() {
		instance = this;
	}

	public static void PreloaderLoaded() {
		instance = null;
	}

	public void Show(BuildingModel _model, MapTile _tile, Action CancelHandler = null) {
		
		// A second Show while the panel is visible is ignored, so the panel must be hidden before
		// another building is shown.
		if(isVisible)
			return;

		showTween.gameObject.SetActive(true);
		cancelhandler = CancelHandler;
		if (cancelhandler != null){
			cancelButton.SetActive(true);
		} else {
			cancelButton.SetActive(false);
		}

		icon.spriteName = _model.Icon;
		
		this.level = _tile.BuildingLevel;
		// Levels are stored from 0 and shown from 1, so level 0 displays as 1.
		currentLevel.text = (this.level+1).ToString();
		currentTile = _tile;
		currentModel = _model;

		progressBar.value = _model.Progress;
		// The bar shows only while an animation is running.
		if(_model.Progress == 1  || !_model.isBeingBuild)
			progressBar.gameObject.SetActive(false);
		else
			progressBar.gameObject.SetActive(true);

		buildingName.text = _model.Name;
		currentStats.text = _model.GetPropertiesString(this.level);

		isVisible = true;
		GenerateBuildingUpgrades(_model, _tile);
		showTween.PlayForward();

		// These are paired with the removals in Hide. The model clears OnBuildingEnded after it
		// fires, so the list rebuild runs at most once per Show.
		currentModel.OnBuildingEnded += BuildingEnded;
		currentModel.OnBuildingProgress += HandleOnBuildingProgress;
		currentModel.OnBuildingDestroyed += HandleOnBuildingDestroyed;

		// The gold snapshot refreshes at most once per turn; Update overwrites it with
		// GameManager.Gold once a second anyway.
		if (turn < GameManager.Instance.Player.CurrentTurn) {
			turn = GameManager.Instance.Player.CurrentTurn;
			tempGold = GameManager.Instance.ReligionsManager.GetReligionGold(1);
		}

		justUpgraded = false;
		updatingGold = true;

		MusicManager.Instance.PlaySound(SoundType.PAGE_TURN);
	}

	void Update() {
		if(itemsGenerated == null || !updatingGold){
			return;
		}

		updateTimer += Time.deltaTime;

		// Throttles the refresh to once per second of Time.deltaTime.
		if (updateTimer < 1.0f) {
			return;
		} else {
			updateTimer = 0.0f;
		}

		tempGold = GameManager.Instance.Gold;

		for(int i = 0; i < itemsGenerated.Count; i++) {
			// With the tile at level 1, item 2 becomes buyable or too expensive if no build is
			// running and no bought upgrade waits to land (the header's level is ahead of the tile's
			// until then), and items 3 and 4 stay locked. An item at or below the tile level turns
			// owned once an upgrade lands.
			if(itemsGenerated[i].Level <= currentTile.BuildingLevel) {
				itemsGenerated[i].SetOwned();
			} else if(itemsGenerated[i].Level == (currentTile.BuildingLevel + 1) && !currentModel.isBeingBuild && level == currentTile.BuildingLevel) {
				if(currentModel.GetCost(currentTile.BuildingLevel + 1) <= tempGold) {
					itemsGenerated[i].SetToBuy(currentTile.ReligionId == 1 ? true : false);
				} else {
					itemsGenerated[i].SetNotEnoughCash(currentTile.ReligionId == 1 ? true : false);
				}
			} else if(i == 0) {
				itemsGenerated[i].SetLocked(currentModel.isBeingBuild || justUpgraded ? true : false, currentTile.ReligionId == 1 ? true : false);
			} else {
				itemsGenerated[i].SetLocked(false, currentTile.ReligionId == 1 ? true : false);
			}
		}
	}

	void HandleOnBuildingDestroyed() {
		CancelUpgrading();
	}

	public void HideViewer() {
		// Called when the tween ends. At x 1000, the position the panel slides in from, the
		// reverse has finished, so updates stop and the panel turns off; anywhere else it has just
		// slid in, and updates continue.
		if(showTween.transform.localPosition.x == 1000) {
			updatingGold = false;
			showTween.gameObject.SetActive(false);
		} else {
			updatingGold = true;
		}
	}

	public void Hide() {
		if(!isVisible)
			return;

		updatingGold = false;

		currentModel.OnBuildingEnded -= BuildingEnded;
		currentModel.OnBuildingProgress -= HandleOnBuildingProgress;
		currentModel.OnBuildingDestroyed -= HandleOnBuildingDestroyed;
		currentModel = null;
		currentTile = null;

		// The i--, i++ step leaves i at 0, so each pass destroys and removes the first item until
		// the list is empty.
		for(int i = 0; i < itemsGenerated.Count; i--, i++) {
			Destroy(itemsGenerated[i].gameObject);
			itemsGenerated.RemoveAt(i);
		}
		itemsGenerated.Clear();

		showTween.PlayReverse();
		isVisible = false;
	}

	void HandleOnBuildingProgress(float progress) {
		progressBar.value = progress;
		// Progress is exactly 1 at the end while isBeingBuild is still true, so the first check is
		// what hides the bar at that moment.
		if(currentModel.Progress == 1  || !currentModel.isBeingBuild)
			progressBar.gameObject.SetActive(false);
		else
			progressBar.gameObject.SetActive(true);
	}

	public void Upgrade() {
		// Reads the cost of the level above the tile, not of the clicked row; only that next level
		// ever gets a buy button.
		int cost = currentModel.GetCost(currentTile.BuildingLevel+1);

		if (GameManager.Instance.Gold >= cost) {
			// Gold is taken locally at once; the level change itself travels through the action
			// queued for this turn.
			GameManager.Instance.Gold -= cost;
			
			justUpgraded = true;
			Sync.getInstance().addPlayerAction(new UpgradeBuildingAction(GameManager.Instance.Player, currentModel, currentTile), GameManager.Instance.Player.CurrentTurn);

			// The header moves ahead of the tile at once, and later list rebuilds skip every level
			// up to this counter.
			level++;
			currentLevel.text = (level+1).ToString();

			progressBar.value = 0;
			progressBar.gameObject.SetActive(true);
			CancelUpgrading();
		}
	}

	public void CancelUpgrading(){
		// Runs the handler at most once, clearing it so that a later destroy event or upgrade does
		// not call it again.
		if(cancelhandler != null) {
			cancelhandler();
			cancelhandler = null;
		}
	}

	void BuildingEnded() {
		UpdateView();
	}

	void UpdateView() {
		for(int i = 0; i < itemsGenerated.Count; i--, i++) {
			Destroy(itemsGenerated[i].gameObject);
			itemsGenerated.RemoveAt(i);
		}
		// Set to null because GenerateBuildingUpgrades builds a fresh list.
		itemsGenerated = null;
		buildingName.text = currentModel.Name;
		currentStats.text = currentModel.GetPropertiesString(this.level);
		isVisible = true;
		GenerateBuildingUpgrades(currentModel, currentTile);
	}


	void GenerateBuildingUpgrades(BuildingModel _model, MapTile _tile) {
		// Small devices shift the panel 60 units down; the tween slides it from x 1000 to x 0 at
		// that height.
		int heightOffset = DeviceSizeDetector.IsDeviceLarge ? 0 : -60;
		showTween.from = new Vector3(1000.0f, heightOffset, 0.0f);
		showTween.to = new Vector3(0.0f, heightOffset, 0.0f);

		const int STARTING_POS_LARGE = -20;
		const int STARTING_POS_SMALL = 50;
		int startingPositionY = DeviceSizeDetector.IsDeviceLarge ? STARTING_POS_LARGE : STARTING_POS_SMALL;
		const int NEXT_ITEM_OFFSET_LARGE = 200;
		const int NEXT_ITEM_OFFSET_SMALL = 180;
		int nextItemOffset = DeviceSizeDetector.IsDeviceLarge ? NEXT_ITEM_OFFSET_LARGE : NEXT_ITEM_OFFSET_SMALL;

		int itemsCount = 0;

		itemsGenerated = new List<BuildingUpgradeItemView>();
		for(int i = 0; i < _model.UpgradeLevelsCount; i++) {
			if(i <= this.level)
				continue;
			BuildingUpgradeItemView tmpItem = Instantiate( DeviceSizeDetector.IsDeviceLarge ? itemReference : iPhoneItemReference) as BuildingUpgradeItemView;
			tmpItem.transform.parent = showTween.transform;
			tmpItem.transform.localScale = Vector3.one;
			// Rows stack downward: on large devices at y -20, -220 and -420, on small ones at 50,
			// -130 and -310.
			tmpItem.transform.localPosition = new Vector3(-135, startingPositionY - itemsCount * nextItemOffset, 0.0f);
			tmpItem.Setup(this, _model, i);


			if(i <= _tile.BuildingLevel) {
				tmpItem.SetOwned();
			} else if(i == (_tile.BuildingLevel + 1) && !_model.isBeingBuild) {
				if(currentModel.GetCost(_tile.BuildingLevel + 1) <= GameManager.Instance.Gold) {
					tmpItem.SetToBuy(_tile.ReligionId == 1 ? true : false);
				} else {
					tmpItem.SetNotEnoughCash(_tile.ReligionId == 1 ? true : false);
				}
			} else if(itemsCount == 0) {
				// The first row is the only one that can read "Wait for upgrade", which happens
				// when a running build or a fresh purchase blocks the next level; later rows ask
				// to unlock the level before them.
				tmpItem.SetLocked(_model.isBeingBuild || justUpgraded ? true : false, _tile.ReligionId == 1 ? true : false);
			} else {
				tmpItem.SetLocked(false, _tile.ReligionId == 1 ? true : false);
			}

			itemsGenerated.Add(tmpItem);
			itemsCount++;
		}
		// The divider needs at least two rows; with none, at the top level, a plain background
		// replaces the list background.
		if(itemsCount <= 1 ) {
			splitBar.gameObject.SetActive(false);
		} else {
			splitBar.gameObject.SetActive(true);
		}

		if(itemsCount == 0) {
			simpleBackground.SetActive(true);
			mainBackground.SetActive(false);
		} else {
			simpleBackground.SetActive(false);
			mainBackground.SetActive(true);
		}
	}
	
	public void DisposeBuildingUpgrades() {

		// Does nothing while the panel sits fully shown at x 0.
		if(showTween.transform.localPosition.x == 0)
			return;

		for(int i = 0; i < itemsGenerated.Count; i--, i++) {
			Destroy(itemsGenerated[i].gameObject);
			itemsGenerated.RemoveAt(i);
		}
		itemsGenerated = null;
	}

}

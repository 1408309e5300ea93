/*
 * Describes one building type and, once copied for a placed building, that building itself: a
 * per-level boost and cost table, the choice of prefab for a tile's level or religion, where the
 * spawned model sits, and its rise-from-the-ground animation. CreateBuilding or Rebuild calls
 * BuildModel to spawn the model. Near game start the model is then raised at once; otherwise
 * BuildSlowly runs, driving Progress and raising OnBuildingProgress and OnBuildingEnded for the
 * HUD panels. Destroy raises OnBuildingDestroyed first, then removes the model, the tile links and
 * the expansion.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class BuildingModel {

	/// <summary>
	/// Shared by all instances: SetID hands out 0, 1, 2 and so on until ResetID sets it back to
	/// zero.
	/// </summary>
	private static int idCounter = 0;

	public int Id { get; set; }
	[SerializeField] private string name;
	[SerializeField] private string icon;
	[SerializeField] private string info;
	[SerializeField] private string extraParamNote;

	[Serializable]
	public class BuildingBoosts {
		/// <summary>
		/// Gold price of the level this entry describes; the Get* scalers and the stat helpers
		/// never touch it.
		/// </summary>
		public int cost;
		public int StrengthBoost;
		public int ExpansionBoost;
		public int ExpansionStrength;
		public int IncomeBoost;

		public BuildingBoosts() { }

		/// <summary>
		/// Stats are stored as whole percents, so a StrengthBoost of 25 gives 0.25;
		/// GetExpansionStrength scales by tenths instead, so 15 gives 1.5.
		/// </summary>
		public float GetStrength(){ return StrengthBoost*0.01f; }
		public float GetExpansion(){ return ExpansionBoost*0.01f; }	
		public float GetIncome(){ return IncomeBoost*0.01f; }
		public float GetExpansionStrength(){ return ExpansionStrength*0.1f; }

		public void Clear(){
			StrengthBoost = 0;
			ExpansionBoost = 0;
			IncomeBoost = 0;
			ExpansionStrength = 0;
		}

		public void AddStats(BuildingBoosts _boost){
			StrengthBoost += _boost.StrengthBoost;
			ExpansionBoost += _boost.ExpansionBoost;
			ExpansionStrength += _boost.ExpansionStrength;
			IncomeBoost += _boost.IncomeBoost;
		}

		/// <summary>
		/// Stores the given stats minus this object's own, the reverse of a plain subtraction: with
		/// this at 10 and _boost at 25, StrengthBoost becomes 15. GetPropertiesStringLevelExclusive
		/// relies on this order to get the increase a level adds.
		/// </summary>
		public void SubtractStats(BuildingBoosts _boost){
			StrengthBoost = _boost.StrengthBoost - StrengthBoost;
			ExpansionBoost = _boost.ExpansionBoost - ExpansionBoost;
			ExpansionStrength = _boost.ExpansionStrength - ExpansionStrength;
			IncomeBoost = _boost.IncomeBoost - IncomeBoost;
		}
	}

	[Serializable]
	public class ReligionToBuilding {
		public int religionId;
		public GameObject buildingReference;

		public ReligionToBuilding(){ }
	}
	[SerializeField]
	private BuildingBoosts[] buildingInfluence;
	[SerializeField] private int area;
	[SerializeField] private ExpansionType expansionType;
	[SerializeField] private GameObject[] buildingReferencePerLevel;
	[SerializeField] private ReligionToBuilding[] religionToBuilding;
	[SerializeField] private Material materialReference;

	private AExpansion buildingExpansion;

	public int Size{ get { return size; } }
	[SerializeField] private int size = 1;
	public bool IsWeapon {  get {return isWeapon; } }
	private GameObject _createdModel = null;

	[SerializeField] private bool isWeapon;
	private List<MapTile> assignedTiles;
	private MapTile mainTile;
	public event System.Action OnBuildingEnded;
	public event System.Action<float> OnBuildingProgress;
	public event System.Action OnBuildingDestroyed;
	[HideInInspector]
	public bool isBeingBuild = false;

	private Job buildingJob;

	public BuildingModel() { }

	/// <summary>
	/// Copies the design-time data for a newly placed instance. The arrays and the expansion are
	/// shared by reference, while tiles, model, progress and event subscribers start empty.
	/// </summary>
	public BuildingModel(BuildingModel _model) {
		area = _model.area;
		name = _model.name;
		buildingExpansion = _model.buildingExpansion;
		buildingInfluence = _model.buildingInfluence;
		expansionType = _model.expansionType;
		expansionWidth = _model.expansionWidth;
		size = _model.size;
		isWeapon = _model.isWeapon;
		buildingReferencePerLevel = _model.buildingReferencePerLevel;
		religionToBuilding = _model.religionToBuilding;
		materialReference = _model.materialReference;
		Id = _model.Id;
		icon = _model.icon;
		info = _model.info;
		extraParamNote = _model.extraParamNote;
	}

	public List<MapTile> AssignedTiles {
		get { return assignedTiles; }
		set { assignedTiles = value; }
	}

	public Transform ModelTransform {
		get {
			if(_createdModel != null)
				return _createdModel.transform;
			else
				return null;
		}
	}
	public string Name { get { return name; } }
	public int UpgradeLevelsCount {	get { return buildingInfluence.Length;	} }
	public string Icon { get { return icon; } }
	public string Info { get { return info; } }
	public string ExtraParamNote { get { return extraParamNote; } }
	public int Area { get { return area; } }
	public ExpansionType ExpansionType { get { return expansionType; } }
	public MapTile MainTile { get { return mainTile; } }
	public float ExpansionWidth { get { return expansionWidth; } }

	public AExpansion BuildingExpansion { get { return buildingExpansion; } }
	[SerializeField]
	private float expansionWidth = 10.0f;

	private float progress;
	public float Progress { 
		get { return progress;} 
		// Every assignment raises OnBuildingProgress, even when the value has not changed.
		private set { 
			progress = value; 
			if(OnBuildingProgress != null)
				OnBuildingProgress.Invoke(progress);
		}
	}


	public void SetID() {
		Id = idCounter;
		idCounter++;
	}

	public static void ResetID() {
		idCounter = 0;
	}

	/// <summary>
	/// Reads the level from the main tile, which CreateBuilding sets; before that it returns 0.
	/// </summary>
	public int GetLevel(){ 
		if(mainTile != null)
			return mainTile.BuildingLevel; 
		else
			return 0;
	}

	public BuildingBoosts GetBuildingInfluence(int _level = 0){
		// Levels past the end of the table clamp to the last entry, so asking for level 9 of a
		// three-level table returns level 2.
		if(_level >= buildingInfluence.Length){
			_level = buildingInfluence.Length - 1;
		}
		return buildingInfluence[_level];
	}

	public int GetCost(int _level = 0){
		if(_level >= buildingInfluence.Length){
			_level  = buildingInfluence.Length - 1;
		}
		return buildingInfluence[_level].cost;
	}

	/// <summary>
	/// Clamps the level like GetCost, then copies that level's four stats into _boostTotal and
	/// leaves its cost field as it was.
	/// </summary>
	public void AddBoost(ref BuildingBoosts _boostTotal, int _fromLevel = 0){
		if(_fromLevel >= buildingInfluence.Length){
			_fromLevel = buildingInfluence.Length-1;
		}
		_boostTotal.StrengthBoost = buildingInfluence[_fromLevel].StrengthBoost;
		_boostTotal.IncomeBoost = buildingInfluence[_fromLevel].IncomeBoost;
		_boostTotal.ExpansionBoost = buildingInfluence[_fromLevel].ExpansionBoost;
		_boostTotal.ExpansionStrength = buildingInfluence[_fromLevel].ExpansionStrength;
	}

	/// <summary>
	/// Must come after CreateBuilding, because it uses the spawned model and the first tile.
	/// </summary>
	public void AddBuildingExpansion(AExpansion _expansion) {
		buildingExpansion = _expansion;
		if(expansionType == ExpansionType.DIRECTIONAL) {
			// The model is moved onto the tile for LookAt so that the tile's outward direction
			// serves as up. It is then tilted -90 degrees about its own X axis and put back, which
			// keeps the sunk start position of the build animation.
			Vector3 originalPos = _createdModel.transform.position;
			_createdModel.transform.position = assignedTiles[0].Position;
			_createdModel.transform.LookAt(((DirectionalExpansion)buildingExpansion).Direction, assignedTiles[0].Position.normalized);
			_createdModel.transform.Rotate(-90, 0, 0, Space.Self);
			_createdModel.transform.position = originalPos;
		}
	}

	public bool CreateBuilding(List<MapTile> _tile) {
		// Null or empty input returns false and leaves the building untouched.
		if(_tile == null || _tile.Count == 0) {
			Debug.LogWarning("Tiles list was empty");
			return false;
		}

		// The caller's list is kept by reference, so Destroy later clears that same list.
		assignedTiles = _tile;

		BuildModel();

		// Buildings placed within two seconds of game start skip the animation: the model is
		// raised the same 10 units along its forward that BuildSlowly lerps over, and Progress is
		// set straight to 1.
		if(GameManager.Instance.gameStartTime + 2.0f < Time.realtimeSinceStartup ) {
			isBeingBuild = true;
			buildingJob = Job.Make(BuildSlowly());
		}

		else {
			_createdModel.transform.position += _createdModel.transform.forward*10.0f;
			isBeingBuild = false;
			Progress = 1f;
		}
		// Set after BuildModel, which reads the first tile directly.
		mainTile = _tile[0];

		return true;
	}

	private void BuildModel(){
		// The prefab follows the first tile's current level and religion, so Rebuild after a level
		// change spawns the new level's model.
		GameObject referenceModel = GetReference(assignedTiles[0].BuildingLevel, assignedTiles[0].ReligionId);
		if (referenceModel == null){
			Debug.LogWarning("Building reference is not set for " + Name + " of level " + assignedTiles[0].BuildingLevel + " or religionId: " + assignedTiles[0].ReligionId);
			referenceModel = Resources.Load("Building") as GameObject;
		}
		
		_createdModel = GameObject.Instantiate(referenceModel) as GameObject;

		if (materialReference != null) {
			_createdModel.GetComponentInChildren<Renderer>().sharedMaterial = materialReference;
		}

		Vector3 newPos = assignedTiles[0].Position;
		// Only three to five tiles shift the centre, and by repeated halving rather than a true
		// mean: three tiles give p0/4 + p1/4 + p2/2.
		if(assignedTiles.Count >= 3 && assignedTiles.Count < 6) {
			for(int i = 1; i < assignedTiles.Count; i++) {
				newPos += assignedTiles[i].Position;
				newPos /= 2;
			}
		}
		_createdModel.transform.parent = assignedTiles[0].Transform;
		// With n the tile's unit direction, the model ends at newPos minus 9n, nine units inward,
		// facing outward along n; the 10-unit rise of the build animation then leaves it one unit
		// above newPos.
		_createdModel.transform.position = newPos + 
			assignedTiles[0].Position.normalized - 
				(assignedTiles[0].Position.normalized * 10.0f);
		_createdModel.transform.forward = assignedTiles[0].Position.normalized;
	}

	/// <summary>
	/// Returns building reference (if per level sparately) if there is per religion get religion specific
	/// </summary>
	/// <returns>The reference.</returns>
	/// <param name="_religionId">Religion identifier.</param>
	public GameObject GetReference(int _level, int _religionId) {
		// A per-level array wins over the religion mapping: whenever it has entries the religion
		// is ignored, and a level past its end uses the last prefab. Returns null when neither
		// gives a match, and BuildModel then falls back to the Resources "Building" prefab.
		if(buildingReferencePerLevel.Length > 0) {
			if(_level >= buildingReferencePerLevel.Length) {
				return buildingReferencePerLevel[buildingReferencePerLevel.Length-1];
			} else {
				return buildingReferencePerLevel[_level];
			}
		} else {
			for(int i = 0; i < religionToBuilding.Length; i++){
				if(religionToBuilding[i].religionId == _religionId){
					return religionToBuilding[i].buildingReference;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Always animates, even in the early-start window where CreateBuilding places the model at
	/// once.
	/// </summary>
	public void Rebuild() {
		GameObject.Destroy(_createdModel);
		BuildModel();
		isBeingBuild = true;
		buildingJob = Job.Make(BuildSlowly());
	}
	
	private System.Collections.IEnumerator BuildSlowly() {
		// Waits one frame first; if the model was destroyed during that frame, the routine ends
		// with no sound, panel or events.
		yield return null;

		if(_createdModel == null)
			yield break;

		MusicManager.Instance.PlaySound(SoundType.BUILD);

		// Takes a progress panel from the HUD; the panel releases itself once Progress reaches 1.
		BuildingProgressPanel _panel = HUDController.Instance.GetPanel();
		_panel.Setup(this);

		Vector3 _startPosition = _createdModel.transform.position;
		Vector3 _endPosition = _createdModel.transform.position + _createdModel.transform.forward*10.0f;

		float timer = 0.0f;
		// Resetting here, in the same step as Setup, matters after Rebuild: Progress still holds 1
		// from the previous build, and the panel would release itself on its first LateUpdate.
		Progress = 0.0f;
		// timer advances by game time, so the rise lasts about one game second. The last step may
		// push Progress slightly past 1 before it is set back to exactly 1. The loop also stops
		// early if the model is destroyed, and the end events still fire.
		while(timer <= 1.0f && _createdModel != null) {
			_createdModel.transform.position = Vector3.Lerp(_startPosition, _endPosition, timer);
			timer += GameTime.DeltaTime;
			Progress = timer;
			yield return null;
		}
		
		// Progress reaches 1 before isBeingBuild is cleared, so progress listeners still see
		// isBeingBuild as true for this final value.
		Progress = 1.0f;
		isBeingBuild = false;
		
		if (OnBuildingEnded != null)
			OnBuildingEnded();
		
		// Subscribers are dropped after one firing, so a listener must subscribe again to hear the
		// next build end.
		OnBuildingEnded = null;
	}
	
	
	/// <summary>
	/// _level must lie within the level table, because it is not clamped here; zero stats are left
	/// out, and each shown value is wrapped in NGUI bold markup.
	/// </summary>
	public string GetPropertiesString(int _level = 0) {
		string s = string.Empty;
		if(buildingInfluence[_level].StrengthBoost != 0) {
			s += "FAITH: [b]" + GetSign(buildingInfluence[_level].StrengthBoost, false)+buildingInfluence[_level].StrengthBoost + "[/b]\n";
		}
		if(buildingInfluence[_level].ExpansionBoost != 0) {
			s += "EXPANSION: [b]" + GetSign(buildingInfluence[_level].ExpansionBoost, false)+buildingInfluence[_level].ExpansionBoost+ "[/b]\n";
		}
		if(buildingInfluence[_level].IncomeBoost != 0) {
			s += "INCOME: [b]"+ GetSign(buildingInfluence[_level].IncomeBoost, false)+buildingInfluence[_level].IncomeBoost+ "[/b]\n";
		}
		if(buildingInfluence[_level].ExpansionStrength != 0) {
			s += "INFLUENCE: [b]" + GetSign(buildingInfluence[_level].ExpansionStrength,false) + buildingInfluence[_level].ExpansionStrength + "[/b]\n";
		}
		if(Area > 0){
			s += "RANGE: [b]"+ Area +"[/b]";
		}

		if(extraParamNote.Length>0) {
			s += "\n"+extraParamNote;
		}

		return s;
	}

	/// <summary>
	/// Shows what a level adds over the one before it: if level 1 has strength 10 and level 2 has
	/// 25, level 2 reads STRENGTH +15. Level 0 shows its own values, and _level must be in range.
	/// </summary>
	public string GetPropertiesStringLevelExclusive(int _level = 0) {
		BuildingBoosts boost = new BuildingBoosts ();
		if(_level > 0) {
			boost.AddStats(buildingInfluence[_level-1]);
			boost.SubtractStats(buildingInfluence[_level]);
		} else {
			boost.AddStats(buildingInfluence[0]);
		}

		string s = string.Empty;
		if(boost.StrengthBoost != 0) {
			s += "STRENGTH [b]" + GetSign(boost.StrengthBoost, true)+boost.StrengthBoost + "[/b]\n";
		}
		if(boost.ExpansionBoost != 0) {
			s += "EXPANSION [b]" + GetSign(boost.ExpansionBoost, true)+boost.ExpansionBoost+ "[/b]\n";
		}
		if(boost.IncomeBoost != 0) {
			s += "INCOME [b]"+ GetSign(boost.IncomeBoost, true)+boost.IncomeBoost+ "[/b]\n";
		}
		if(boost.ExpansionStrength != 0) {
			s += "INFLUENCE [b]" + GetSign(boost.ExpansionStrength, true) + boost.ExpansionStrength + "[/b]\n";
		}
		return s;
	}
	
	/// <summary>
	/// The destroyed event fires first, while the model and tiles still exist, so listeners such as
	/// the upgrade viewer can react to them.
	/// </summary>
	public void Destroy(bool _removeExpansion) {
		if(OnBuildingDestroyed != null)
			OnBuildingDestroyed();
		
		if(_createdModel != null)
			GameObject.Destroy(_createdModel);
		
		// Each tile is told to drop the building before the list is emptied and released.
		if(assignedTiles != null) {
			for(int i = 0; i < assignedTiles.Count; i++) {
				assignedTiles[i].RemoveBuilding();
			}
			assignedTiles.Clear();
			assignedTiles = null;
		}
		
		if(_removeExpansion && buildingExpansion != null) {
			GameManager.Instance.Map.ExpansionManager.DestroyExpansion(buildingExpansion);
			buildingExpansion = null;
		}
	}

	/// <summary>
	/// Callers pass only non-zero values; with withPlus false a positive value gets no sign, as in
	/// the full stats list. A negative value prints its own minus, so it gets none here.
	/// </summary>
	private string GetSign(int value, bool withPlus = true){
		if(value > 0)
						return withPlus?"+":string.Empty;
				else
						return string.Empty;
	}

}

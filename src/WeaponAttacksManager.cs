/*
 * Holds the active WeaponAttack objects and builds them from a weapon model and an inspector table
 * of prefabs. Once Begin has been called it ticks them every frame, and it destroys and removes
 * those that report finished. Save writes the attacks not yet dropped as ATTACKS_0..n-1 plus
 * ATTACKS_COUNT. Load reads them back, rebuilding each area before calling CreateAttack.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WeaponAttacksManager : MonoBehaviour {

	[Serializable]
	public class WeaponToReference {
		public string weaponName;
		public GameObject weaponRef;
		public WeaponType weaponType;
	}

	private List<WeaponAttack> attacks = new List<WeaponAttack>();
	private bool hasBegun;

	[SerializeField]
	private WeaponToReference[] weaponToReference;
	
	public void CreateAttack (int _id, MapTile _tile, HashSet<MapTile> _area, BuildingModel _weapon) {
			
		// Matches by substring: the first entry whose weaponName contains the weapon's Name is
		// used, and if none matches the attack is skipped with an error.
		WeaponToReference _ref = GetWeaponRef(_weapon.Name);

		if (_ref == null) {
			Debug.LogError(name + ": Weapon References not set! ");
			return;
		}

		GameObject _model = Instantiate(_ref.weaponRef) as GameObject;

		// _id goes to the attack as its religion id, and the bomb object is
		// _weapon.GetReference(0, _id).
		WeaponAttack _attack = new WeaponAttack(_id, _weapon.Id, _tile, _area, _model, _weapon.GetReference(0, _id), _ref.weaponType);
			
		attacks.Add(_attack);
	}

	private WeaponToReference GetWeaponRef (string _name) {
		
		for (int i = 0; i < weaponToReference.Length; i++) {
			if (weaponToReference[i].weaponName.Contains(_name))
				return weaponToReference[i];
		}

		return null;
	}

	public void EndProcess () {

		hasBegun = false;
		StopAllCoroutines();

		for (int i = 0; i < attacks.Count; i++) {
			attacks[i].Destroy();
		}

		attacks.Clear();
	}

	public void Begin () {
		hasBegun = true;
	}

	public void Load () {
		int _count = PlayerPrefs.GetInt("ATTACKS_COUNT", 0);

		for (int i = 0; i < _count; i++) {
			string[] _data = SaveHelper.ExtractStringData(PlayerPrefs.GetString(string.Format("ATTACKS_{0}", i)));
			int _weaponId = int.Parse(_data[0]);
			int _religionId = int.Parse(_data[1]);
			MapTile _tile = GameManager.Instance.Map.MapTiles[int.Parse(_data[2])];
			
			HashSet<MapTile> _area = new HashSet<MapTile>();
			BuildingModel _weapon = BuildingsManager.Instance.GetBuildingModel(_weaponId);
			
			// The target tile is added by hand because GetMapArea adds only neighbours, up to
			// _weapon.Area steps out.
			_area.Add(_tile);
			WorldMap.GetMapArea(ref _area, _tile, _weapon.Area);
			
			CreateAttack(_religionId, _tile, _area, _weapon);
		}
	}

	public void Save () {
		int _count = 0;

		for (int i = 0; i < attacks.Count; i++) {
			// Dropped attacks are skipped, and _count rather than i numbers the keys, so Load can
			// read ATTACKS_0 up to ATTACKS_COUNT-1 with no gaps.
			if (attacks[i].HasBeenDropped)
				continue;

			attacks[i].Save(_count);
			_count++;
		}

		PlayerPrefs.SetInt("ATTACKS_COUNT", _count);
	}
	
	private void Update () {
		if (!hasBegun)
			return;
		
		for (int i = 0; i < attacks.Count; i++) {
			attacks[i].Update();
			
			if (attacks[i].HasFinished()) {
					attacks[i].Destroy();
					attacks.RemoveAt(i);
					// Stepping i back after RemoveAt makes the element that shifted into slot i
					// get updated this same frame.
					i--;
			}
		}
	}
}

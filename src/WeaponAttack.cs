/*
 * Animates one weapon strike of kind BOMB, PLAGUE, FIRESTORM or ARMAGEDDON and then damages its
 * area of tiles. The constructor places the model for its kind; for bomb and firestorm it also
 * builds a spline path whose enumerator is stepped during updates. Each frame the owner calls
 * Update, which adds to the shared timer and runs the kind's routine. At a moment set by each
 * kind, that routine sets dropped and subscribes WorldUpdated to the map's OnWorldUpdated, so the
 * damage lands on the next world tick. Once HasFinished returns true the owner calls Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponAttack {
	
	private int religionId;
	private int weaponId;

	private GameObject model;
	private GameObject bomb;
	private MapTile target;

	private HashSet<MapTile> area;
	
	/// <summary>
	/// Set once the strike is released; from then on WorldUpdated is subscribed and
	/// WeaponAttacksManager.Save skips this attack.
	/// </summary>
	private bool dropped;
	
	/// <summary>
	/// Waypoints of the spline built by CreatePath or CreateFirestormPath; each MoveNext advances
	/// the model one segment.
	/// </summary>
	private IEnumerator<Vector3> sequence;
	private Vector3 currentPosition;
	private Vector3 nextPosition;
	private Vector3 lerpLook;
	/// <summary>
	/// Seconds since the last waypoint step for bomb and firestorm, and since creation for plague
	/// and armageddon.
	/// </summary>
	private float timer;
	private float bombTimer;
	/// <summary>
	/// The path point at angle 0, 20 units above the target; the bomb is released when the model
	/// comes within 10 units of it.
	/// </summary>
	private Vector3 midPosition;
	private bool finished;
	private WeaponType attackType;

	private bool hiding;

	private WeaponAttacksManager attackManager;

	/// <summary>
	/// Firestorm releases after more than half as many steps as the area has tiles: with 9 tiles
	/// halfPoints is 4 and the drop happens when currentPoint reaches 5.
	/// </summary>
	private int halfPoints;
	private int currentPoint;
	
	public WeaponAttack (int _religionId, int _weaponId, MapTile _target, HashSet<MapTile> _area, GameObject _model, GameObject _bomb, WeaponType _attackType) {
		target = _target;
		weaponId = _weaponId;
		area = _area;
		model = _model;
		bomb = _bomb;
		religionId = _religionId;
		attackType = _attackType;
		
		if (attackType == WeaponType.BOMB) {
			CreatePath();
		}
		else if (attackType == WeaponType.PLAGUE) {
			attackManager = GameManager.Instance.AttacksManager;

			// Plague starts 100 units out along the target's surface normal and descends to 10
			// units out during its first 0.25 s.
			currentPosition = target.Position + target.Position.normalized * 100f;
			model.transform.position = currentPosition;
			model.transform.up = target.Position.normalized;
			nextPosition = target.Position + target.Position.normalized * 10f;

			MusicManager.Instance.PlaySound(model.audio.clip);
		}
		else if (attackType == WeaponType.FIRESTORM) {
			halfPoints = area.Count / 2;

			model.transform.up = target.Position.normalized;

			MusicManager.Instance.PlaySound(model.audio.clip);
			CreateFirestormPath();
		}
		else if (attackType == WeaponType.ARMAGEDDON) {
			model.transform.up = target.Position.normalized;
			model.transform.position = target.Position + target.Position.normalized * 10f;

			MusicManager.Instance.PlaySound(model.audio.clip);

		}
	}

	public bool HasBeenDropped {
		get { return dropped; }
	}

	public void Update () {
		timer += GameTime.DeltaTime;
		
		if (attackType == WeaponType.BOMB) {
			UpdateBomb();
		}
		else if (attackType == WeaponType.PLAGUE) {
			UpdatePlague();
		}
		else if (attackType == WeaponType.FIRESTORM) {
			UpdateFirestorm();
		}
		else if (attackType == WeaponType.ARMAGEDDON) {
			UpdateArmageddon();
		}
	}

	private void UpdateArmageddon () {
		// Armageddon releases its strike after 1 s and finishes after 5 s.
		if (timer > 1f && !dropped) {
			dropped = true;
			GameManager.Instance.Map.OnWorldUpdated += WorldUpdated;
		}

		if (timer > 5f) {
			finished = true;
		}
	}

	private void UpdateFirestorm () {
		// A new segment starts every 0.1 s; timer * 10 maps that interval onto the 0..1 lerp
		// range, so timer 0.05 puts the model halfway.
		if (timer >= 0.1f) { 
			timer = 0;
			currentPoint++;
			currentPosition = nextPosition;

			if (sequence.MoveNext()) { 
				nextPosition = sequence.Current;
			}
			else { //End
				finished = true;
			}
			
		}
		
		model.transform.position = Vector3.Lerp(currentPosition, nextPosition, timer * 10f); 
		
		if (!dropped && currentPoint > halfPoints) {
			dropped = true;
			GameManager.Instance.Map.OnWorldUpdated += WorldUpdated;
		}
	}

	private void UpdatePlague () {
		// timer * 4 reaches 1 at 0.25 s, ending the descent; the strike is released after 0.5 s
		// and the attack finishes after 1 s.
		if (timer < 0.25f) {
			model.transform.position = Vector3.Lerp(currentPosition, nextPosition, timer * 4f);
		}
		else {
			if (timer > 0.5f && !dropped) {
				dropped = true;
				GameManager.Instance.Map.OnWorldUpdated += WorldUpdated;
			}

			if (timer > 1f && dropped) {
				finished = true;
			}
		}
	}

	private void UpdateBomb () {
		// The bomb spends one second per segment, so timer is used directly as the lerp factor.
		if (timer >= 1) { 
			
			timer = 0;
			currentPosition = nextPosition;
			
			if (sequence.MoveNext()) { 
				nextPosition = sequence.Current;
			}
			else { //End
				finished = true;
			}
			
		}
		
		model.transform.position = Vector3.Lerp(currentPosition, nextPosition, timer); 
		// lerpLook trails nextPosition by DeltaTime each frame so the model turns gradually; the
		// up hint points outward along the target's normal.
		lerpLook = Vector3.Lerp(lerpLook, nextPosition, GameTime.DeltaTime);
		model.transform.LookAt(lerpLook, target.Position + target.Position.normalized * 100f);
		
		if (!dropped) {
			if ((midPosition - model.transform.position).magnitude < 10f) {
				dropped = true;
				MusicManager.Instance.PlaySound(bomb.audio.clip);
				// From here bomb holds the spawned instance, not the reference passed in, which is
				// why Destroy removes it only once dropped is true.
				bomb = Object.Instantiate(bomb , target.Position + target.Position.normalized * 10f, Quaternion.identity) as GameObject;
				bomb.audio.volume = 0.0f;
				GameManager.Instance.Map.OnWorldUpdated += WorldUpdated;
			}
		}
	}

	public bool HasFinished () {
		return finished;
	}

	private void WorldUpdated () {
		// Cut off delegate after first call (important).
		GameManager.Instance.Map.OnWorldUpdated -= WorldUpdated;

		// Armageddon hits each area tile with probability 0.5, and other kinds hit every tile. A
		// score is counted only when religion 1 strikes a tile whose religion id is above 1, and
		// that id is read before ReleaseReligion runs.
		if (attackType == WeaponType.ARMAGEDDON) {
			foreach (MapTile tile in area) {
				
				if (Random.value >= 0.5f) {
					if (religionId == 1 && tile.ReligionId > 1) {
						GameManager.Instance.Score.DestroyedTiles++;
					}

					tile.ReleaseReligion();
					tile.DestroyBuildings(true, religionId);
				}
			}
		}
		else {
			foreach (MapTile affectedTile in area) {
				if (religionId == 1 && affectedTile.ReligionId > 1) {
					GameManager.Instance.Score.DestroyedTiles++;
				}

				affectedTile.ReleaseReligion();
				affectedTile.DestroyBuildings(true, religionId);
			}
		}

	}
	
	/// <summary>
	/// Only the weapon, religion and target tile are stored; on load the manager rebuilds the area
	/// from the weapon's Area, and the animation starts over.
	/// </summary>
	public void Save (int _id) {
		List<object> data = new List<object>();
		data.Add(weaponId);
		data.Add(religionId);
		data.Add(target.ID);
		
		PlayerPrefs.SetString(string.Format("ATTACKS_{0}", _id), SaveHelper.BuildStringData(data.ToArray ()));
	}
	
	public void Destroy () {

		if (dropped && attackType == WeaponType.BOMB) {
			Object.Destroy(bomb);
		}

		Object.Destroy(model);
	}
	
	//Private helpers
	
	private void CreatePath () {
		// Builds an arc over the target. It starts 500 units out, then adds points rotated from
		// -90 to 80 degrees in steps of 10 about an axis perpendicular to the target normal. Each
		// point is pushed outward by (|angle|/90)^4 * 1000: the push is 1000 at -90, about 39 at
		// -40 and nothing at 0.
		Vector3 _attackTarget = target.Position + target.Position.normalized * 20f;
		
		List<Vector3> _path = new List<Vector3>();
		
		int _angle = -90;
		
		
		_path.Add(_attackTarget + _attackTarget.normalized * 500);
		model.transform.position = _attackTarget + _attackTarget.normalized * 500;
		
		Vector3 _axis = Vector3.Cross(target.Position.normalized, Vector3.right);
		
		while (_angle < 90) {
			Quaternion _q = Quaternion.AngleAxis(_angle, _axis);
			
			Vector3 _newPoint = _q * _attackTarget;
			int _relativeAngle = Mathf.Abs(_angle);
			
			_newPoint = _newPoint + _newPoint.normalized * (Mathf.Pow(_relativeAngle / 90f, 4) * 1000);
			
			_path.Add(_newPoint);
			
			if (_angle == 0) {
				midPosition = _newPoint;
			}
			
			_angle += 10;
		}
		
		// The two MoveNext calls prime currentPosition and nextPosition so the first Update
		// already has a segment to interpolate.
		sequence = Interpolate.NewCatmullRom (_path.ToArray(), 0, false).GetEnumerator();
		sequence.MoveNext();
		currentPosition = sequence.Current;
		
		sequence.MoveNext();
		nextPosition = sequence.Current;
	}

	/// <summary>
	/// The firestorm starts 100 units above the target, then visits a point 5 units above each area
	/// tile in the set's enumeration order.
	/// </summary>
	private void CreateFirestormPath () {
		List<Vector3> _path = new List<Vector3>();
		_path.Add(target.Position + target.Position.normalized * 100f);

		foreach (MapTile _t in area) {
			_path.Add(_t.Position + _t.Position.normalized * 5f);
		}
		
		sequence = Interpolate.NewCatmullRom (_path.ToArray(), 0, false).GetEnumerator();
		sequence.MoveNext();
		currentPosition = sequence.Current;
		
		sequence.MoveNext();
		nextPosition = sequence.Current;
	}
	
}

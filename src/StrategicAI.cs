/*
 * Makes a CPU player's high-level decisions in a coroutine that Begin starts and Destroy stops.
 * Each cycle it starts a fresh influence build for the player's religion and waits for both a
 * refresh interval and that build. It then updates a gold-based weapon countdown and announces one
 * task through OnTaskAdded. The task is a weapon, attack or defend task aimed at the nearest rival
 * border when the player is threatened or saving for a weapon, and a development task otherwise.
 * offensiveActionsCount holds back repeated threat responses until a development cycle resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StrategicAI
{
	private Job mainProcessLoop;
	private float refreshTimer;
	private float deltaTime = 3f;
	private CpuController player;
	private HashSet<MapTile> closestEnemyTiles = new HashSet<MapTile>();
	private HashSet<MapTile> threatenedTiles = new HashSet<MapTile>();
	private Dictionary<int, float> religionToStrength = new Dictionary<int, float>();
	private List<MapTile> boarders = new List<MapTile>();
	private List<MapTile> otherBoarders = new List<MapTile>();
	private float offensiveActionsCount;

	int weaponsAfterDays = 900;

	public Action<AITask> OnTaskAdded;
	public Action OnTerminateCurrent;

	private static int weaponMinTurns = 10;
	private static int weaponMaxTurns = 15;
	private static float weaponMaxDeviation = 0.3f;
	private static int maxWeaponsAfterDays = 900;
	private static int minWeaponsAfterDays = 500;
	private int lastGold = 0;
	private int weaponTurns = 0;
	private bool waitForWeapon;

	public StrategicAI()
	{

	}

	public void Begin(CpuController _player)
	{
		player = _player;
		mainProcessLoop = Job.Make(FindNewState(), true);
		SetWeaponTurns();
	}

	public void Destroy()
	{
		mainProcessLoop.Kill();
	}

	private void SetWeaponTurns()
	{
		// Mathf.Lerp clamps difficulty to 0..1, giving 15 down to 10 turns, which is then scaled
		// by 0.7 to 1.3. Difficulty 0.5 gives 12.5 and an int from 8 to 16. The result is at least
		// 7, so the countdown only reaches zero after weaponsAfterDays.
		weaponTurns = (int)(Mathf.Lerp(weaponMaxTurns, weaponMinTurns, player.DifficultyLevel) * (0.7f + UnityEngine.Random.value * weaponMaxDeviation * 2));
	}

	private IEnumerator FindNewState()
	{
		// Integer Range(1, 3) waits 1 or 2 seconds between checks; the creator built below reads
		// the map's tile count.
		while (!GameManager.Instance.Map.HasBegun)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(1, 3));
		}

		var _mapCreator = new InfluenceMapCreator();
		weaponsAfterDays = (int)Mathf.Lerp(maxWeaponsAfterDays, minWeaponsAfterDays, player.GetNormalizedDiffLevel());

		while (true)
		{
			// Higher difficulty shortens the cycle; DifficultyLevel 0.5 gives 6 game-time units.
			refreshTimer = GameTime.Time + (deltaTime / player.DifficultyLevel);

			_mapCreator.BuildReligionInfluenceMap(player.Religion.Id, 0.5f);

			while (refreshTimer > GameTime.Time || !_mapCreator.HasFinished() || GameManager.Instance.IsTutorial)
			{
				yield return null;
			}

			if (GameManager.Instance.Map.DayNo > weaponsAfterDays)
			{
				// Counts down once per cycle past the day threshold; having enough gold for the
				// cheapest weapon sets the countdown to zero at once.
				weaponTurns--;
				if (player.Religion.Gold >= BuildingsManager.Instance.GetCheapsetWeaponPrice())
				{
					weaponTurns = 0;
				}
			}

			if (waitForWeapon)
			{
				if (weaponTurns > 0)
				{
					continue;
				}
			}
			else
			{
				int deltaGold = player.Religion.Gold - lastGold;
				if (weaponTurns <= 0)
				{
					if (deltaGold < 0)
					{
						lastGold = player.Religion.Gold;
						continue;
					}
					else
					{
						SetWeaponTurns();
						// Range(1, 5) returns 1 to 4, so this is a one-in-four roll. It waits for
						// a weapon when the gold gained since the last cycle times the new
						// countdown exceeds the cheapest price, and either way the cycle ends
						// here.
						if (UnityEngine.Random.Range(1, 5) == 3)
						{
							if (deltaGold * weaponTurns > BuildingsManager.Instance.GetCheapsetWeaponPrice())
							{
								waitForWeapon = true;
								Debug.Log("Waiting for attack");
							}
							else
							{
								waitForWeapon = false;
								Debug.Log("Can' attack yet");
							}
							continue;
						}
					}
				}
			}

			lastGold = player.Religion.Gold;

			yield return new WaitForEndOfFrame();

			GetOtherReligionsStrengths(player.Religion.Id);

			// && binds tighter than ||, so waiting for a weapon enters this branch whatever the
			// threat or offensiveActionsCount.
			if (_mapCreator.IsReligionThreatened() && offensiveActionsCount < 1 || waitForWeapon)
			{
				_mapCreator.GetReligionEdges(ref boarders);
				_mapCreator.GetOtherReligionEdges(ref otherBoarders);

				int _closestReligion = -1;

				// Pairs 1000 or more apart never set _closestReligion; it then stays -1 and
				// matches no strength entry.
				float _minDistance = 1000;
				closestEnemyTiles.Clear();
				threatenedTiles.Clear();

				for (int i = 0; i < boarders.Count; i++)
				{
					for (int j = 0; j < otherBoarders.Count; j++)
					{
						float _magnitude = (boarders[i].Position - otherBoarders[j].Position).magnitude;
						if (_magnitude < _minDistance)
						{
							_minDistance = _magnitude;
							_closestReligion = otherBoarders[j].ReligionId;
						}

						// closestEnemyTiles and threatenedTiles are fields handed to tasks by
						// reference and cleared on the next threatened cycle, while boarders is
						// copied for each task.
						if (_magnitude < 100.0f)
						{
							closestEnemyTiles.Add(otherBoarders[j]);
							if (!threatenedTiles.Contains(boarders[i]))
							{
								threatenedTiles.Add(boarders[i]);
							}
						}
					}

					yield return null;
				}

				if (waitForWeapon)
				{
					Debug.Log("Adding attack task");

					var _attTask = new WeaponTask(player);
					_attTask.boarderTiles = new HashSet<MapTile>(boarders);
					_attTask.closestEnemyReligionId = _closestReligion;
					_attTask.closestEnemyTiles = closestEnemyTiles;
					_attTask.threatenedTiles = threatenedTiles;
					NotifyTaskAdded(_attTask);
					waitForWeapon = false;
					SetWeaponTurns();
					yield return null;
					continue;
				}

				if (religionToStrength.ContainsKey(_closestReligion))
				{
					float _strength = religionToStrength[_closestReligion];
					float _ownStrength = player.Religion.CalculateReligionStrength() * 0.9f;
					// Attacks when 90% of own strength beats the rival or the player holds fewer
					// than 3 tiles; otherwise a coin flip picks either a defence that counts 1.5
					// times as much or an attack.
					if (_ownStrength * 1 > _strength || player.Religion.TakenTiles.Count < 3)
					{
						offensiveActionsCount += player.DifficultyLevel;
						var _attTask = new AttackTask(player);
						_attTask.boarderTiles = new HashSet<MapTile>(boarders);
						_attTask.closestEnemyReligionId = _closestReligion;
						_attTask.closestEnemyTiles = closestEnemyTiles;
						_attTask.threatenedTiles = threatenedTiles;
						NotifyTaskAdded(_attTask);
					}
					else
					{
						var random = UnityEngine.Random.Range(0, 2);
						if (random == 1)
						{
							offensiveActionsCount += player.DifficultyLevel * 1.5f;
							var _defTask = new DefendTask(player);
							_defTask.boarderTiles = new HashSet<MapTile>(boarders);
							_defTask.closestEnemyReligionId = _closestReligion;
							_defTask.closestEnemyTiles = closestEnemyTiles;
							_defTask.threatenedTiles = threatenedTiles;
							NotifyTaskAdded(_defTask);
						}
						else
						{
							offensiveActionsCount += player.DifficultyLevel;
							var _attTask = new AttackTask(player);
							_attTask.boarderTiles = new HashSet<MapTile>(boarders);
							_attTask.closestEnemyReligionId = _closestReligion;
							_attTask.closestEnemyTiles = closestEnemyTiles;
							_attTask.threatenedTiles = threatenedTiles;
							NotifyTaskAdded(_attTask);
						}
					}
				}

			}
			else
			{
				offensiveActionsCount = 0;
				//development task
				AITaskDevelop _devTask = new AITaskDevelop(player);
				NotifyTaskAdded(_devTask);
			}

			yield return null;
		}
	}

	private void GetOtherReligionsStrengths(int _religionId)
	{
		religionToStrength.Clear();

		// Ids start at 1, so id 0 and the player's own religion get no entry.
		for (int i = 1; i < GameManager.Instance.ReligionsManager.ReligionsCount; i++)
		{
			if (i == _religionId) continue;
			var strength = GameManager.Instance.ReligionsManager.CalculateReligionStrength(i);
			religionToStrength.Add(i, strength);
		}
	}

	private void NotifyTaskAdded(AITask _newTask)
	{
		if (OnTaskAdded != null)
		{
			OnTaskAdded(_newTask);
		}
	}

	private void NotifyTaskTermination()
	{
		if (OnTerminateCurrent != null)
		{
			OnTerminateCurrent();
		}
	}
}

/*
 * Builds a signed influence value per map tile for one religion, a few steps per frame, and
 * derives from it the tile sets that AI code reads. BuildReligionInfluenceMap starts a pass. The
 * coroutine held in buildingJob then writes each tile's own-religion strength as a positive value
 * and rival strength as a negative one. It then spreads a fading share of every religion border
 * tile's value into nearby populated tiles. Rival borders are spread before own borders, so the
 * threat and expansion tests made while spreading own borders already see the rival influence.
 * Results are valid once HasFinished is true; the next pass clears and refills them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InfluenceMapCreator
{
	private InfluenceMap influenceMapBuilded;
	private List<MapTile> mapTiles;
	private int baseReligionId;
	private Job buildingJob;

	/// <summary>
	/// Religion edge tiles of every religion from the latest pass, sorted so that rival tiles come
	/// before tiles of baseReligionId.
	/// </summary>
	List<MapTile> boarderTiles = new List<MapTile>();
	/// <summary>
	/// These three sets are filled only while spreading from own-religion border tiles, and each
	/// pass clears them first.
	/// </summary>
	HashSet<MapTile> influencedBoarders = new HashSet<MapTile>();
	HashSet<MapTile> expandableTiles = new HashSet<MapTile>();
	HashSet<MapTile> threatenedTiles = new HashSet<MapTile>();
	float weakeningRatio = 0.5f;
	private bool isRunning;
	private bool started;

	public InfluenceMapCreator()
	{
		influenceMapBuilded = new InfluenceMap(GameManager.Instance.Map.MapTiles.Count);
		// The coroutine is created once, here, and loops forever, idling until
		// BuildReligionInfluenceMap sets started.
		buildingJob = Job.Make(BuildReligionMap());
	}

	public bool HasFinished()
	{
		return !isRunning;
	}

	public bool IsReligionThreatened()
	{
		return threatenedTiles.Count > 0 ? true : false;
	}

	public HashSet<MapTile> GetInfluencedBoarders()
	{
		return influencedBoarders;
	}

	public HashSet<MapTile> GetThreatenedTiles()
	{
		return threatenedTiles;
	}

	public HashSet<MapTile> GetFreeExpandableTiles()
	{
		return expandableTiles;
	}

	/// <summary>
	/// Returns null while a pass is running, so a half-built map is not handed out.
	/// </summary>
	public InfluenceMap GetBuildedMap()
	{
		if (HasFinished())
		{
			return influenceMapBuilded;
		}
		return null;
	}

	public void GetReligionEdges(ref List<MapTile> _ownEdges)
	{
		_ownEdges.Clear();
		for (int i = 0; i < boarderTiles.Count; i++)
		{
			if (boarderTiles[i].ReligionId == baseReligionId)
			{
				_ownEdges.Add(boarderTiles[i]);
			}
		}
	}

	public void GetOtherReligionEdges(ref List<MapTile> _otherEdges)
	{
		_otherEdges.Clear();
		for (int i = 0; i < boarderTiles.Count; i++)
		{
			if (boarderTiles[i].ReligionId != baseReligionId)
			{
				_otherEdges.Add(boarderTiles[i]);
			}
		}
	}

	public void Reset()
	{
		if (buildingJob != null)
		{
			buildingJob.Kill();
			buildingJob = null;
		}

		if (threatenedTiles != null)
		{
			threatenedTiles.Clear();
			threatenedTiles = null;
		}

		if (boarderTiles != null)
		{
			boarderTiles.Clear();
			boarderTiles = null;
		}

		if (influencedBoarders != null)
		{
			influencedBoarders.Clear();
			influencedBoarders = null;
		}

		if (expandableTiles != null)
		{
			expandableTiles.Clear();
			expandableTiles = null;
		}
	}

	/// <summary>
	/// Setting isRunning here as well as in the coroutine makes HasFinished false at once, so a
	/// caller polling right after this call does not take the previous pass's results for the new
	/// one.
	/// </summary>
	public void BuildReligionInfluenceMap(int _baseReligionId, float _weakeningRatio)
	{
		baseReligionId = _baseReligionId;
		weakeningRatio = _weakeningRatio;
		started = true;
		isRunning = true;
	}

	private IEnumerator BuildReligionMap()
	{
		while (true)
		{
			while (!started)
			{
				yield return null;
			}

			isRunning = true;

			mapTiles = GameManager.Instance.Map.MapTiles;

			// Every entry of the values array is overwritten in this loop, so additions spread in
			// the previous pass do not carry over; religion id 0 counts as neutral and gets zero.
			boarderTiles.Clear();
			for (int i = 0; i < mapTiles.Count; i++)
			{
				if (mapTiles[i].ReligionId == baseReligionId)
				{
					influenceMapBuilded.InfluenceValues[i] = mapTiles[i].ReligionStrength;
				}
				else if (mapTiles[i].ReligionId == 0)
				{
					influenceMapBuilded.InfluenceValues[i] = 0;
				}
				else
				{
					influenceMapBuilded.InfluenceValues[i] = -(mapTiles[i].ReligionStrength);
				}

				if (mapTiles[i].ReligionId > 0 && mapTiles[i].IsReligionEdge())
				{
					boarderTiles.Add(mapTiles[i]);
				}
			}

			yield return null;

			// Own-religion tiles compare greater and sort last, so rival edges spread first; for
			// example, [own, rival, own] becomes [rival, own, own].
			boarderTiles.Sort(delegate (MapTile _first, MapTile _second)
			{
				if (_first.ReligionId == baseReligionId && _second.ReligionId != baseReligionId)
				{
					return 1;
				}
				if (_second.ReligionId == baseReligionId && _first.ReligionId != baseReligionId)
				{
					return -1;
				}
				return 0;
			});

			yield return null;

			influencedBoarders.Clear();
			threatenedTiles.Clear();
			expandableTiles.Clear();
			for (int i = 0; i < boarderTiles.Count; i++)
			{
				// Seeding visited with every border tile stops one border's spread from entering
				// any other border tile; SpreadInfluence's else branch handles those tiles
				// instead.
				HashSet<MapTile> visited = new HashSet<MapTile>();
				for (int j = 0; j < boarderTiles.Count; j++)
				{
					visited.Add(boarderTiles[j]);
				}


				bool getInfluencedBoarders = boarderTiles[i].ReligionId == baseReligionId ? true : false;
				// Starts from a quarter of the border tile's signed value and spreads over three
				// rings; strength 16 gives 4, so with ratio 0.5 the rings receive 2, 1 and 0.5.
				// Only own-religion borders collect the result sets.
				SpreadInfluence(ref visited, boarderTiles[i], influenceMapBuilded.InfluenceValues[boarderTiles[i].ID] * 0.25f, weakeningRatio, 3, getInfluencedBoarders);

				yield return null;
			}

			isRunning = false;
			started = false;
		}
	}

	public void SpreadInfluence(ref HashSet<MapTile> visited, MapTile _tile, float _currentValue, float _weakeningRatio, int _depth, bool _getInfluencedBoarders)
	{
		if (_depth <= 0)
		{
			return; //skip this tile
		}

		float weakening = 0.0f;

		if (_currentValue > 0.0f)
		{
			weakening = _currentValue - (_currentValue * _weakeningRatio);
		}
		else
		{
			weakening = _currentValue - (_currentValue * _weakeningRatio);
		}

		// Sets the step to zero when it flips sign, which happens when the ratio exceeds 1; for
		// example, 4 with ratio 1.5 gives -2, which becomes 0.
		if (weakening * _currentValue < 0)
		{
			weakening = 0;
		}

		List<MapTile> neighbours = _tile.GetNeighbours();
		for (int i = 0; i < neighbours.Count; i++)
		{
			if (!visited.Contains(neighbours[i]) && neighbours[i].Population.population > 0)
			{
				visited.Add(neighbours[i]);

				if (influenceMapBuilded.InfluenceValues.Length <= neighbours[i].ID)
				{
					Debug.LogWarning("Values out of range");
					continue;
				}

				// This runs before this spread's value is added, so a rival or neutral tile counts
				// as expandable when its existing influence, rival spread included, is zero or
				// above.
				if (_getInfluencedBoarders && neighbours[i].ReligionId != baseReligionId && influenceMapBuilded.InfluenceValues[neighbours[i].ID] >= 0 && !expandableTiles.Contains(neighbours[i]))
				{
					expandableTiles.Add(neighbours[i]);
				}

				if (influenceMapBuilded.InfluenceValues.Length <= neighbours[i].ID)
				{
					Debug.LogWarning("Values out of range");
					continue;
				}

				influenceMapBuilded.InfluenceValues[neighbours[i].ID] += weakening;

				if (_getInfluencedBoarders && !influencedBoarders.Contains(neighbours[i]))
				{
					influencedBoarders.Add(neighbours[i]);

					if (neighbours[i].ReligionId != baseReligionId && influenceMapBuilded.InfluenceValues[neighbours[i].ID] < 0 && !threatenedTiles.Contains(neighbours[i]))
					{
						threatenedTiles.Add(neighbours[i]);
					}

				}
				SpreadInfluence(ref visited, neighbours[i], weakening, _weakeningRatio, _depth - 1, _getInfluencedBoarders);
			}
			else
			{
				// Neighbours that are already visited (every border tile among them) or
				// unpopulated are not spread into, but one held by a rival religion is still
				// marked as threatened.
				if (_getInfluencedBoarders && neighbours[i].ReligionId != baseReligionId && neighbours[i].ReligionId > 0 && !threatenedTiles.Contains(neighbours[i]))
				{
					threatenedTiles.Add(neighbours[i]);
				}
			}
		}
	}
}

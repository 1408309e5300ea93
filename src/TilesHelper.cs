/*
 * Extension helpers that AI code calls on sets of MapTile: filtering by building, religion or
 * membership in another set, picking a random, best-scoring or border-heavy tile, counting,
 * summing tile params, converting and sorting. Each returns a new collection, a count or a tile
 * from the input, and none of them modifies the input set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class TilesHelper
{
	/// <summary>
	/// These comparers sort ascending: 1 when the first value is greater, 0 when equal, otherwise
	/// -1. The population one calls Calculate up to four times per comparison.
	/// </summary>
	static Comparison<MapTile> tileComparerPopulation = delegate (MapTile _first, MapTile _second)
	{
		if (_first.Population.Calculate() > _second.Population.Calculate())
		{
			return 1;
		}
		return _first.Population.Calculate() == _second.Population.Calculate() ? 0 : -1;
	};

	static Comparison<MapTile> tileComparerWealth = delegate (MapTile _first, MapTile _second)
	{
		if (_first.Population.wealth > _second.Population.wealth)
		{
			return 1;
		}
		return _first.Population.wealth == _second.Population.wealth ? 0 : -1;
	};

	static Comparison<MapTile> tileComparerStrength = delegate (MapTile _first, MapTile _second)
	{
		if (_first.ReligionStrength > _second.ReligionStrength)
		{
			return 1;
		}
		return _first.ReligionStrength == _second.ReligionStrength ? 0 : -1;
	};

	/// <summary>
	/// Keeps tiles without a building by default; passing true keeps tiles that have one.
	/// </summary>
	public static HashSet<MapTile> filterByBuildings(this HashSet<MapTile> mapTiles, bool withBuilding = false)
	{
		HashSet<MapTile> filteredTiles = new HashSet<MapTile>();

		foreach (MapTile tile in mapTiles)
		{
			if (tile.ContainsBuilding() == withBuilding)
			{
				filteredTiles.Add(tile);
			}
		}

		return filteredTiles;
	}

	/// <summary>
	/// Returns null when the set is empty or every tile has a building.
	/// </summary>
	public static MapTile getOneRandomFree(this HashSet<MapTile> mapTiles)
	{
		HashSet<MapTile> filteredTiles = filterByBuildings(mapTiles);
		return getOneRandom(filteredTiles);
	}

	/// <summary>
	/// Among tiles without a building, picks the one with the most non-water neighbours of another
	/// religion. Strict greater-than keeps the first such tile in set order, and a tile with no
	/// such neighbours is never chosen, so null can be returned.
	/// </summary>
	public static MapTile getOneBoundaryFree(this HashSet<MapTile> mapTiles, int checkFarFromExpansionDist = 0)
	{
		if (mapTiles.Count == 0)
			return null;

		int maxBorderCnt = 0;
		MapTile borderTile = null;

		MapTile[] arrTiles = new MapTile[mapTiles.Count];
		mapTiles.CopyTo(arrTiles);
		foreach (MapTile tile in arrTiles)
		{
			if (tile.ContainsBuilding())
				continue;
			List<MapTile> neighbours = tile.GetNeighbours();
			int borderTilesCnt = 0;
			foreach (MapTile n in neighbours)
			{
				if (n.ReligionId != tile.ReligionId && !n.IsWater())
					borderTilesCnt++;
			}

			if (borderTilesCnt > maxBorderCnt)
			{
				maxBorderCnt = borderTilesCnt;
				borderTile = tile;
			}
		}

		// Only the best tile is checked; if it lies near an expansion building, the method returns
		// null instead of trying the next best tile.
		if (borderTile != null && checkFarFromExpansionDist > 0)
		{
			if (checkCloseToExpansion(checkFarFromExpansionDist, borderTile))
				borderTile = null;
		}

		return borderTile;
	}

	/// <summary>
	/// Recurses over neighbours without a visited set and stops at the first match; with k
	/// neighbours per tile, depth n checks up to k^n tiles. For example, n 1 tests only the direct
	/// neighbours' buildings.
	/// </summary>
	public static bool checkCloseToExpansion(int neighboursCnt, MapTile tile)
	{
		if (neighboursCnt == 0)
		{
			if (tile.Building != null &&
			    tile.Building.ExpansionType != ExpansionType.NONE)
				return true;
			return false;
		}

		List<MapTile> ngb = tile.GetNeighbours();
		foreach (MapTile tl in ngb)
		{
			if (checkCloseToExpansion(neighboursCnt - 1, tl))
				return true;
		}

		return false;
	}

	public static MapTile getOneRandom(this HashSet<MapTile> mapTiles)
	{
		if (mapTiles.Count == 0)
			return null;

		MapTile[] arrTiles = new MapTile[mapTiles.Count];
		mapTiles.CopyTo(arrTiles);
		// Integer Range excludes its upper bound, so the index runs from 0 to Count-1.
		return arrTiles[UnityEngine.Random.Range(0, mapTiles.Count)];
	}

	public static int CountTilesWithoutBuildings(this HashSet<MapTile> mapTiles)
	{
		if (mapTiles.Count == 0)
			return 0;

		int cnt = 0;
		foreach (MapTile tile in mapTiles)
		{
			if (!tile.ContainsBuilding()) cnt++;
		}

		return cnt;
	}

	public static Params getSumedParams(this HashSet<MapTile> mapTiles)
	{
		Params sumed = new Params();
		sumed.init(0.0f, 0.0f, 0.0f);

		foreach (MapTile tile in mapTiles)
		{
			sumed.append(tile.getParams());
		}

		return sumed;
	}

	public static MapTile getTileWithBestParam(this HashSet<MapTile> mapTiles, int param)
	{
		// Strict greater-than keeps the first highest tile met; an empty set gives null.
		MapTile outTile = null;

		foreach (MapTile tile in mapTiles)
		{
			if (outTile == null || tile.getParams().getVal(param) > outTile.getParams().getVal(param))
			{
				outTile = tile;
			}
		}

		return outTile;
	}

	public static HashSet<MapTile> getIntersectingTiles(this HashSet<MapTile> mapTiles, HashSet<MapTile> otherTiles)
	{
		HashSet<MapTile> hashCopy = new HashSet<MapTile>();

		foreach (MapTile tile in mapTiles)
		{
			if (otherTiles.Contains(tile))
				hashCopy.Add(tile);
		}

		return hashCopy;
	}

	public static MapTile[] ToArray(this HashSet<MapTile> mapTiles)
	{
		MapTile[] arrTiles = new MapTile[mapTiles.Count];
		mapTiles.CopyTo(arrTiles);
		return arrTiles;
	}

	public static List<MapTile> ToList(this HashSet<MapTile> mapTiles)
	{
		List<MapTile> tiles = new List<MapTile>();
		tiles.AddRange(mapTiles);
		return tiles;
	}

	public static List<MapTile> GetReligionEdges(this HashSet<MapTile> mapTiles)
	{
		List<MapTile> edgeTiles = new List<MapTile>();

		foreach (MapTile tile in mapTiles)
		{
			if (tile.IsReligionEdge())
			{
				edgeTiles.Add(tile);
			}
		}

		return edgeTiles;
	}

	public static HashSet<MapTile> GetTilesWithReligionDifferentThen(this HashSet<MapTile> mapTiles, int religionId)
	{
		HashSet<MapTile> tiles = new HashSet<MapTile>();

		foreach (MapTile tile in mapTiles)
		{
			// Tiles with religion 0 and tiles with no population are left out.
			if (tile.ReligionId != religionId &&
				tile.ReligionId > 0 &&
				tile.Population.population > 0 &&
				!tiles.Contains(tile))
			{
				tiles.Add(tile);
			}
		}


		return tiles;
	}

	public static List<MapTile> SortByPopulationAscending(this HashSet<MapTile> mapTiles)
	{
		List<MapTile> tiles = ToList(mapTiles);
		tiles.Sort(tileComparerPopulation);
		return tiles;
	}

	public static List<MapTile> SortByWealthAscending(this HashSet<MapTile> mapTiles)
	{
		List<MapTile> tiles = ToList(mapTiles);
		tiles.Sort(tileComparerWealth);
		return tiles;
	}

	public static List<MapTile> SortByStrengthAscending(this HashSet<MapTile> mapTiles)
	{
		List<MapTile> tiles = ToList(mapTiles);
		tiles.Sort(tileComparerStrength);
		return tiles;
	}

	/// <summary>
	/// Tiles without a building add nothing.
	/// </summary>
	public static List<BuildingModel> GetTilesBuildings(this HashSet<MapTile> mapTiles)
	{
		List<BuildingModel> buildings = new List<BuildingModel>();
		foreach (MapTile tile in mapTiles)
		{
			if (tile.Building != null)
			{
				buildings.Add(tile.Building);
			}
		}
		return buildings;
	}
}

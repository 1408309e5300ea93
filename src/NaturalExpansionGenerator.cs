/*
 * Builds up to three natural expansions on random land tiles. Each is a winding land path that
 * tends to keep heading the same way.
 */
using System.Collections.Generic;
using UnityEngine;

public class NaturalExpansionGenerator
{
	int expansionsCount = 3;
	int expansionLengthMax = 15;
	int expansionLengthMin = 7;
	float expansionCurvature = .3f;
	float expansionBoost = .005f;

	public NaturalExpansionGenerator()
	{

	}

	public List<NaturalExpansion> GenerateExpansions(List<MapTile> _tiles)
	{
		List<NaturalExpansion> newExpansions = new List<NaturalExpansion>();

		// Tried start tiles are removed from this shared copy, so no two expansions start on the
		// same tile and the caller's list stays unchanged.
		List<MapTile> remainingTiles = new List<MapTile>(_tiles);

		for(int e=0;e<expansionsCount;e++)
		{
			MapTile startTile = GetStartTile(ref remainingTiles);
			if (startTile == null)
				break;

			// Integer Random.Range excludes the maximum, so each path asks for 7 to 14 steps.
			List<MapTile> path = GetPath(startTile, Random.Range(expansionLengthMin, expansionLengthMax));
			newExpansions.Add(new NaturalExpansion(path, expansionBoost));
		}

		return newExpansions;
	}

	private List<MapTile> GetPath(MapTile _current, int length)
	{
		List<MapTile> result = new List<MapTile>();

		int ind = Random.Range(0, _current.GetNeighbours().Count);
		// The first target mirrors a random neighbour through the current tile, so the walk starts
		// out heading away from that neighbour.
		Vector3 targetPoint = _current.Position + _current.Position - _current.GetNeighbours()[ind].Position;

		result.Add(_current);

		// Caps the attempts at 50, so a walk boxed in by water or its own tiles still ends,
		// possibly shorter than requested.
		int breakpoint = 50;
		while (length > 0 && breakpoint > 0)
		{
			var neighbours = _current.GetNeighbours();
			var nextNeighbour = GetNextNeighbour(_current, neighbours, ref targetPoint, result);
			breakpoint--;
            if (nextNeighbour != null)
			{
				targetPoint = nextNeighbour.Position + (nextNeighbour.Position - _current.Position);
				_current = nextNeighbour;
				result.Add(_current);
				length--;
			}
			else
			{
				// When the walk is stuck, a new target is aimed away from one of the first five
				// neighbours.
				targetPoint = _current.Position + _current.Position - _current.GetNeighbours()[Random.Range(0, 5)].Position;
			}
		}
		return result;
	}

	private MapTile GetNextNeighbour(MapTile _current, List<MapTile> _nb, ref Vector3 _targetPoint, List<MapTile> _path)
	{
		MapTile result = null;

		int ind = -1, prevind = -1;
		float dist = 100f;
		for (int i = 0; i < _nb.Count; i++)
		{
			float _currentDist = (_targetPoint - _nb[i].Position).magnitude;
			if (_currentDist < dist && !_nb[i].IsWater() && !_path.Contains(_nb[i]))
			{
				prevind = ind;
				ind = i;
				dist = _currentDist;
			}
		}

		// prevind is the best candidate found before the last improvement in the scan. With chance
		// 0.3 it is taken instead, which bends the path.
		if (Random.value < expansionCurvature && prevind >= 0)
		{
			return _nb[prevind];
		}

		if (ind >= 0)
		{
			return _nb[ind];
		}

		return result;
	}

	private MapTile GetStartTile(ref List<MapTile> _remainingTiles)
	{
		MapTile tile = null;

		while (true)
		{
			int index = Random.Range(0, _remainingTiles.Count);
			tile = _remainingTiles[index];
			_remainingTiles.RemoveAt(index);

			if (!tile.IsWater())
			{
				break;
			}
            if (_remainingTiles.Count == 0)
                return null;
		}
		return tile;
	}
}

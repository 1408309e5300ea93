/*
 * Builds the map's terrain and population and places the faiths' starting tiles, all by changing
 * the shared tile list in place. GenerateTerrainData seeds lakes, floods tiles mostly surrounded
 * by water and sinks land the shortest-path search cannot reach from the highest tile.
 * GeneratePopulationData then scores land by nearby water, smooths the scores and returns the
 * tiles above half the best score. GenerateReligions takes that list and picks spread-out starting
 * tiles, so it needs the population pass to run first.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Generator {
	
	public static void GeneratePopulationData(ref WorldMap _map, out List<MapTile> _strongTiles)
	{
		List<MapTile> tiles = _map.MapTiles;
		List<float> _dataPool = new List<float>();
		_strongTiles = new List<MapTile>();
		
		float _maxValue = 0;
		
		// GenerateBaseData and MAX value
		for (int i = 0; i < tiles.Count; i++) {
			// Water tiles score zero so that the smoothing pass below skips them as neighbours.
			if(tiles[i].IsWater()) {
				tiles[i].Population.SetNaturalGoods(0);
				_dataPool.Add(0);
				continue;
			}
			
			int _waterCount = 0;
			
			List<MapTile> _neighbours = tiles[i].GetNeighbours();
			for (int j = 0; j < _neighbours.Count; j++) {
				if(_neighbours[j].IsWater()) {
					_waterCount ++;
				}
			}
			
			// A tile with 3 of 6 water neighbours gives _t = 0.5, so sin(1) ≈ 0.84. Land far from
			// water gives sin(0) = 0 and falls back to the random floor.
			float _t = (float)_waterCount/(float)_neighbours.Count;
			// The floor is a random value up to 0.25, or up to 0.5 one time in twenty, so inland
			// tiles still get some variety.
			float _goodValue = Mathf.Clamp(Mathf.Sin(_t*2), Random.value > 0.95f ? Random.value*0.5f : Random.value*0.25f, 1);
			_goodValue = Mathf.Clamp(_goodValue, 0.1f, 1);
			
			_dataPool.Add(_goodValue);
			
			tiles[i].Population.SetNaturalGoods(_goodValue);
		}
		
		for (int i = 0; i < tiles.Count; i++) {
			if(tiles[i].IsWater())
				continue;
			
			// The new value is written to _dataPool rather than back to the tile, so every
			// neighbour is read with its first-pass score.
			float _newDataPoolValue = tiles[i].Population.naturalGoods;
			
			float _dividerCoeff = 1;
			
			List<MapTile> _neighbours = tiles[i].GetNeighbours();
			for (int j = 0; j < _neighbours.Count; j++) {
				if(_neighbours[j].Population.naturalGoods > 0) {				
					// For example, own 0.5 plus two neighbours at 0.5 each gives 0.5 + 1 + 1 =
					// 2.5, with _dividerCoeff 3, so 2.5 / 4 = 0.625.
					_newDataPoolValue += _neighbours[j].Population.naturalGoods * (_neighbours[j].Population.naturalGoods > 0.1f ? 2 : 1.2f);
					_dividerCoeff ++;
				}
			}	
			
			_newDataPoolValue /= _dividerCoeff+1;
			
			_dataPool[i] = _newDataPoolValue;
			_maxValue = Mathf.Max(_maxValue, _newDataPoolValue);
		}	
		
		for (int i = 0; i < tiles.Count; i++) {
			tiles[i].Population.SetNaturalGoods(_dataPool[i]);
			tiles[i].Population.EstimateBaseProperties();
			// This is a running halving average, so later tiles in the list weigh more than
			// earlier ones.
			WorldMap.averagePopulation = (WorldMap.averagePopulation+tiles[i].Population.population)*0.5f;
			
			// Only land can raise _maxValue, so a map with no land yields no strong tiles.
			if(tiles[i].Population.naturalGoods > _maxValue*0.5f) {
				_strongTiles.Add(tiles[i]);
			}
		}
	}
	
	public static void GenerateReligions(ref WorldMap _map, int _religionsCount, List<MapTile> _strongTiles)
	{
		// Cache banned fields
		List<MapTile> byPassTiles = new List<MapTile>();
		List<MapTile> bannedTiles = new List<MapTile>();
		List<MapTile> allTiles = _map.MapTiles.FindAll(_tile => !_tile.IsWater());
		
		// Calculates minimal distance between spreading zones
		// Using little bit of a magic number, to secure at least some isolation
		float _distance = MapModel.PlanetRadius*1.5f;
		
		// The counter only advances on an accepted pick, so a rejected tile costs a loop pass but
		// not a religion.
		for (int i = 0; i < _religionsCount;)
		{
			// Find random strong tile
			int _randIndex = Random.Range (0, _strongTiles.Count);			
			
			// If there is no any strong tile, pick one and add it to the hash
			if(_strongTiles.Count == 0) {
				// This draws a previously rejected tile without checking its distance to the tiles
				// already chosen.
				byPassTiles.Add(bannedTiles[Random.Range(0, bannedTiles.Count)]);
				i++;
				continue;
			}
						
			MapTile _startTile = _strongTiles[_randIndex];
			
			// The first pick always passes, because there is nothing yet to be too close to.
			if(byPassTiles.Count == 0) {
				byPassTiles.Add(_startTile);
				i++;
				_strongTiles.RemoveAt(_randIndex);
			}
			else {
				// Check if any other religion hash contains current tile
				bool _isClearToAdd = true;
				
				for (int j = 0; j < byPassTiles.Count; j++) {
					if((_startTile.Position-byPassTiles[j].Position).magnitude < _distance) {
						_isClearToAdd = false;
						bannedTiles.Add(_strongTiles[_randIndex]);
						_strongTiles.RemoveAt(_randIndex);
						break;
					}
				}
				
				if(_isClearToAdd) {
					byPassTiles.Add (_startTile);
					i++;
					_strongTiles.RemoveAt(_randIndex);
				}
			}
			
			// When the strong candidates run out before every religion has a tile, all land tiles
			// become candidates.
			if(_strongTiles.Count == 0 && i < _religionsCount) {
				_strongTiles = allTiles;
			}
		}
	
		for (int i = 0; i < byPassTiles.Count; i++) {
			// We take i+2: First is 0, second is 1. So i must start with 2
			byPassTiles[i].InitializeReligion(i+2, 0.05f, 0.05f);
		}
	}
	
	/*
	 * INFO: 
	 * 
	 * Neighbours list always begin at the top side tile and then goes in anticlock wise
	 * From there indexes are like this:
	 * 
	 * ABOVE
		0	11
	  1			10		
	2			9
	  3			8
		4	  7
			5
	 */
	
	public static void GenerateTerrainData(ref WorldMap _map, TerrainGenerationData _data)
	{
		List<int> _pool = new List<int>();
		
		// Only indices 0–11 can seed a lake. Each seed is removed from the pool, and with at most
		// 10 ponds the pool can never empty.
		for (int i = 0; i < 12; i++) {
			_pool.Add(i);
		}
		
		if(_data.WaterPonds > 10)
			_data.WaterPonds = 10;
		
		if (_data.WaterPonds > 0)
		{
			// This counts _data.WaterPonds down to zero.
			while (_data.WaterPonds > 0)
			{
				// Pick random tile
				int _randomTile = _pool[Random.Range (0, _pool.Count)];
				_pool.Remove(_randomTile);
				
				_map.MapTiles[_randomTile].WaterFill(Random.Range(_data.WaterStrengthMin, _data.WaterStrengthMax));
				
				_data.WaterPonds --;
			}
		}
		
		// IsWater is read live in this loop, so a tile flooded here counts as water for the tiles
		// after it in the list.
		for (int i = 0; i < _map.MapTiles.Count; i++) {
			if(_map.MapTiles[i].IsWater())
				continue;
			
			int _waterCount = 0;
			List<MapTile> _neighbours = _map.MapTiles[i].GetNeighbours();
			for (int j = 0; j < _neighbours.Count; j++) {
				if(_neighbours[j].IsWater()) {
					_waterCount ++;
				}
			}
			
			if(_waterCount >= 5) {
				_map.MapTiles[i].WaterFill(1);
			}
		}
		
		// Spot island
		// Spot high tiles and WaterFill neighbours that are separate by 
		HashSet<MapTile> _collector = new HashSet<MapTile>();
		int _heighestTile = 0;
		float _height = float.MinValue;
		// The highest land tile becomes the reference point for connectivity. Each land tile
		// touching water is collected once, because the collector is a set.
		for (int i = 0; i < _map.MapTiles.Count; i++) {
			if(_map.MapTiles[i].IsWater())
				continue;
			
			if(_map.MapTiles[i].Position.y > _height)
			{
				_heighestTile = i;
				_height = _map.MapTiles[i].Position.y;
			}
			
			List<MapTile> _neighbours = _map.MapTiles[i].GetNeighbours();
			for (int j = 0; j < _neighbours.Count; j++) {
				if(_neighbours[j].IsWater()) {
					if(!_collector.Contains(_neighbours[j]))
						_collector.Add(_map.MapTiles[i]);
					break;
				}
			}
		}
		
		foreach (MapTile tile in _collector) {
			// A coastal tile may already have been flooded along with an earlier island, so it is
			// skipped.
			if(tile.IsWater())
				continue;
			
			List<MapTile> _path = WorldPathSearch.GetShortestPath(_map.MapTiles[_heighestTile], tile);
			
			// A null path means the tile cannot be reached from the highest tile, so its whole
			// connected piece of land is turned to water.
			if(_path == null) {
				Debug.Log("ISLAND - fixing...");
				HashSet<MapTile> _checked = new HashSet<MapTile>();
				FillWater(tile, ref _checked);
			}
		}
	}
	
	// Fills islands with water
	private static void FillWater(MapTile _tile, ref HashSet<MapTile> _visited)
	{
		// Marking the tile visited before recursing stops two neighbours from filling each other
		// forever. The recursion gets one level deeper for each tile in the island.
		_visited.Add(_tile);
		_tile.WaterFill(1);
		
		List<MapTile> _neighbours = _tile.GetNeighbours();
		for (int i = 0; i < _neighbours.Count; i++) {
			if(_neighbours[i].IsWater() || _visited.Contains(_neighbours[i]))
				continue;
			
			FillWater(_neighbours[i], ref _visited);
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldPathSearch {
	
	internal class PathNode {
		public MapTile owner;
		public PathNode parent;
		public float G;
		public float H;
		public float F;

		public PathNode(MapTile _owner) {
			owner = _owner;
		}
	}
	
	public static List<MapTile> GetShortestPath (MapTile _start, MapTile _end) {

		int _religionId = _start.ReligionId;
		
		List<PathNode> openedTiles = new List<PathNode>();
		List<PathNode> closedTiles = new List<PathNode>();
		
		PathNode _currentTile = new PathNode(_start);
		_currentTile.parent = _currentTile;

		bool _succeed = false;

		openedTiles.Add(_currentTile);

		while (openedTiles.Count > 0) {
			_currentTile = openedTiles[0];
			openedTiles.RemoveAt(0);
			
			if (_currentTile.owner.ID == _end.ID) {
				closedTiles.Add (_currentTile);
				_succeed = true;
				break;
			}
				
			var _neighbours = _currentTile.owner.GetNeighbours();
			
			for (int i = 0; i < _neighbours.Count; i++) {
				
				PathNode _t = new PathNode(_neighbours[i]);

				//Test to the costs of moving to that neighbour
				if (_neighbours[i].IsWater()) {
					continue;
				}

				float _t2 = _currentTile.G + (_neighbours[i].Position - _currentTile.owner.Position).magnitude;
				
				//if its on the open list and the fragility is higher
				int _t2_index = -1;
				for (int j = 0; j < openedTiles.Count; j++) {
					if (openedTiles[j].owner.ID == _neighbours[i].ID) {
						_t2_index = j;
						break;
					}
				}
				if (_t2_index != -1 && openedTiles[_t2_index].G <= _t2)
					continue;
				
				//if its on the close list and the fragility is higher
				int _t3_index = -1;
				for (int j = 0; j < closedTiles.Count; j++) {
					if (closedTiles[j].owner.ID == _neighbours[i].ID) {
						_t3_index = j;
						break;
					}
				}
				if (_t3_index != -1 && closedTiles[_t3_index].G <= _t2)
					continue;
				
				//connect and recalc heurisitcs
				_t.parent = _currentTile;
				_t.G = _t2;
				_t.H = (_neighbours[i].Position - _end.Position).magnitude;
				_t.F = _t.G + _t.H;
				
				//add it to the right place 
				openedTiles.Add(_t); //and sort
				
				openedTiles.Sort(delegate(PathNode _first, PathNode _second) {
					if (_first.F < _second.F)
						return -1;
					else
						return _first.F == _second.F ? 0 : 1;
				});
			}
			
			closedTiles.Add(_currentTile);
		}
		
		if (_succeed) {

			//Clean dead ends
			PathNode _reference = closedTiles[closedTiles.Count - 1];
			for (int i = closedTiles.Count - 1; i >= 0 ; i--)
				if (_reference.parent == closedTiles[i] || i == closedTiles.Count - 1)
					_reference = closedTiles[i];
				else
					closedTiles.RemoveAt(i);

			List<MapTile> path = new List<MapTile>();
			
			for (int i = 0; i < closedTiles.Count; i++) {
				path.Add(closedTiles[i].owner);
			}
			
			return path;			
		}
		else {
			return null;
		}
	}
}

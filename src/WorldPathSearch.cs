/*
 * Finds a path between two tiles with an A* search over tile neighbours, never entering water.
 * Step cost is the distance between tile positions, and the heuristic is the straight-line
 * distance to the end. The open list is re-sorted by F after every insert. The result runs from
 * start to end, or is null when the end cannot be reached.
 */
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
		// The start node is its own parent, which marks the root of the chain that the clean-up
		// walks back along.
		_currentTile.parent = _currentTile;

		bool _succeed = false;

		openedTiles.Add(_currentTile);

		while (openedTiles.Count > 0) {
			// The list is sorted by F, so index 0 is the most promising node.
			_currentTile = openedTiles[0];
			openedTiles.RemoveAt(0);
			
			if (_currentTile.owner.ID == _end.ID) {
				closedTiles.Add (_currentTile);
				_succeed = true;
				break;
			}
				
			var _neighbours = _currentTile.owner.GetNeighbours();
			
			for (int i = 0; i < _neighbours.Count; i++) {
				
				PathNode _node = new PathNode(_neighbours[i]);

				//Test to the costs of moving to that neighbour
				if (_neighbours[i].IsWater()) {
					continue;
				}

				float _cost = _currentTile.G + (_neighbours[i].Position - _currentTile.owner.Position).magnitude;
				
				//if its on the open list and the fragility is higher
				int _openIndex = -1;
				for (int j = 0; j < openedTiles.Count; j++) {
					if (openedTiles[j].owner.ID == _neighbours[i].ID) {
						_openIndex = j;
						break;
					}
				}
				// A neighbour is skipped if it is already open or closed at no greater cost. A
				// cheaper route adds another node for the same tile rather than updating the old
				// one.
				if (_openIndex != -1 && openedTiles[_openIndex].G <= _cost)
					continue;
				
				//if its on the close list and the fragility is higher
				int _closedIndex = -1;
				for (int j = 0; j < closedTiles.Count; j++) {
					if (closedTiles[j].owner.ID == _neighbours[i].ID) {
						_closedIndex = j;
						break;
					}
				}
				if (_closedIndex != -1 && closedTiles[_closedIndex].G <= _cost)
					continue;
				
				//connect and recalc heurisitcs
				_node.parent = _currentTile;
				_node.G = _cost;
				_node.H = (_neighbours[i].Position - _end.Position).magnitude;
				_node.F = _node.G + _node.H;
				
				//add it to the right place 
				openedTiles.Add(_node); //and sort
				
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
			// Walks back from the end node, keeping only the current node's parent and deleting
			// the rest. A parent is always closed before its children, so what remains is the path
			// in start-to-end order.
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

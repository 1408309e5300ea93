/*
 * Asset container for precomputed globe geometry: a hex tile count, hex positions, per-hex
 * neighbour and triangle index lists, and a Triangle list. As a ScriptableObject it is stored as
 * an asset, and the nested class is marked Serializable so its lists are saved too.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobeData : ScriptableObject
{
    public int hexTiles;
    public List<Vector3> hexPositions = new List<Vector3>();

    [System.Serializable]
    public class NeighboursAndTriangles
    {
        public List<int> neighbours;
        public List<int> triangles;

        public NeighboursAndTriangles(List<int> _neighbours, List<int> _triangles)
        {
            this.neighbours = _neighbours;
            this.triangles = _triangles;
        }

    }

    public List<NeighboursAndTriangles> hexNeighbours = new List<NeighboursAndTriangles>();

    public List<Triangle> triangles = new List<Triangle>();

}

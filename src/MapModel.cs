/*
 * Builds a sphere mesh as a list of HexTile vertices and a list of Triangles that index them,
 * subdividing a fixed twelve-vertex, twenty-triangle base shape divisionLevel times. Each
 * Subdivide relies on the nbAB, nbBC and nbCA links that findNeighbors fills, refreshes those
 * links afterwards and then moves every vertex to distance PlanetRadius from the origin. Each
 * HexTile also keeps the triangles that touch it. The time taken by each stage is logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapModel
{
	public static float PlanetRadius = 100.0f;
	/// <summary>
	/// Set to the vertex count before the last subdivision: level 1 gives 12 and level 2 gives 32.
	/// </summary>
	public int hexTiles = 0;
	public List<HexTile> hexes = new List<HexTile>();
	public List<Triangle> triangles = new List<Triangle>();

	/// <summary>
	/// Adds a centroid vertex for each triangle, then replaces each shared edge with two triangles
	/// that join its endpoints to both neighbouring centroids; the old triangles are dropped, so 12
	/// vertices and 20 triangles become 32 and 60.
	/// </summary>
	private void Subdivide()
	{
		List<Pair<int, int>> edgeDone = new List<Pair<int, int>>();
		List<Triangle> trilist = new List<Triangle>();

		// Every centroid must exist before the edge loop, because that loop reads the neighbouring
		// triangle's tempVert.
		foreach (Triangle tri in triangles)
		{
			tri.tempVert = hexes.Count;
			Vector3 center = tri.getCenter(hexes.ToArray());
			hexes.Add(new HexTile(center));
		}

		for (int i = 0; i < triangles.Count; i++)
		{
			Triangle tri = triangles[i];
			createTrisFromEdge(ref edgeDone, ref trilist, tri, tri.nbAB, tri.hexA, tri.hexB);
			createTrisFromEdge(ref edgeDone, ref trilist, tri, tri.nbBC, tri.hexB, tri.hexC);
			createTrisFromEdge(ref edgeDone, ref trilist, tri, tri.nbCA, tri.hexC, tri.hexA);
		}

		triangles = trilist;
		// The links are rebuilt for the new triangles so the next level can read them; projection
		// then pushes old and new vertices onto the sphere.
		findNeighbors();

		projectToSphere();
	}

	private void createTrisFromEdge(ref List<Pair<int, int>> edgeDone, ref List<Triangle> trilist, Triangle tri, Triangle otherTri, int eA, int eB)
	{
		// The endpoints are ordered min then max so a shared edge gives the same key from both of
		// its triangles and produces its two triangles only once.
		Pair<int, int> key = new Pair<int, int>(Mathf.Min(eA, eB), Mathf.Max(eA, eB));

		for (int i = 0; i < edgeDone.Count; i++)
		{
			if ((edgeDone[i].First == key.First && edgeDone[i].Second == key.Second) ||
				(edgeDone[i].First == key.Second && edgeDone[i].Second == key.First))
			{
				return;
			}
		}

		trilist.Add(new Triangle(eA, tri.tempVert, otherTri.tempVert));
		trilist.Add(new Triangle(tri.tempVert, otherTri.tempVert, eB));

		edgeDone.Add(key);
	}

	private void projectToSphere()
	{
		foreach (HexTile tile in hexes)
		{
			Vector3 pos = tile.vertPos;
			pos.Normalize();
			pos *= PlanetRadius;
			tile.vertPos = pos;
		}
	}

	private void buildBaseShape()
	{
		hexes.Clear();
		hexes.Add(new HexTile(new Vector3(0.723606f, 0, 1.17082f)));  // 0
		hexes.Add(new HexTile(new Vector3(0, 1.17082f, 0.723606f)));  // 1
		hexes.Add(new HexTile(new Vector3(-0.723606f, 0, 1.17082f))); // 2
		hexes.Add(new HexTile(new Vector3(0, -1.17082f, 0.723606f))); // 3
		hexes.Add(new HexTile(new Vector3(0.723606f, 0, -1.17082f)));  // 4
		hexes.Add(new HexTile(new Vector3(0, -1.17082f, -0.723606f)));// 5
		hexes.Add(new HexTile(new Vector3(-0.723606f, 0, -1.17082f)));// 6 
		hexes.Add(new HexTile(new Vector3(0, 1.17082f, -0.723606f))); // 7
		hexes.Add(new HexTile(new Vector3(1.17082f, -0.723606f, 0))); // 8  
		hexes.Add(new HexTile(new Vector3(1.17082f, 0.723606f, 0)));  // 9
		hexes.Add(new HexTile(new Vector3(-1.17082f, 0.723606f, 0))); // 10
		hexes.Add(new HexTile(new Vector3(-1.17082f, -0.723606f, 0)));// 11

		triangles.Add(new Triangle(5, 11, 6));
		triangles.Add(new Triangle(1, 2, 0));
		triangles.Add(new Triangle(0, 2, 3));
		triangles.Add(new Triangle(5, 6, 4));
		triangles.Add(new Triangle(4, 6, 7));

		triangles.Add(new Triangle(9, 1, 0));
		triangles.Add(new Triangle(10, 2, 1));
		triangles.Add(new Triangle(2, 10, 11));
		triangles.Add(new Triangle(11, 3, 2));
		triangles.Add(new Triangle(8, 9, 0));

		triangles.Add(new Triangle(0, 3, 8));
		triangles.Add(new Triangle(11, 10, 6));
		triangles.Add(new Triangle(4, 7, 9));
		triangles.Add(new Triangle(9, 8, 4));
		triangles.Add(new Triangle(7, 6, 10));

		triangles.Add(new Triangle(1, 9, 7));
		triangles.Add(new Triangle(10, 1, 7));
		triangles.Add(new Triangle(5, 4, 8));
		triangles.Add(new Triangle(3, 11, 5));
		triangles.Add(new Triangle(8, 3, 5));

		findNeighbors();
	}

	public MapModel(int divisionLevel)
	{
		// Levels below 1 are raised to 1.
		if (divisionLevel < 1)
			divisionLevel = 1;
		float begT = Time.realtimeSinceStartup;
		buildBaseShape();
		Debug.Log("Base shape creation: " + (Time.realtimeSinceStartup - begT));
		begT = Time.realtimeSinceStartup;
		for (int i = 0; i < divisionLevel; i++)
		{
			if (i == divisionLevel - 1)
			{
				hexTiles = hexes.Count;
			}
			Subdivide();
			Debug.Log("Subdividing on level " + i + ": " + (Time.realtimeSinceStartup - begT));
			begT = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Compares every pair of triangles, so the cost grows with the square of the triangle count.
	/// Each edge link points to a triangle sharing that edge, and every vertex's triangle list is
	/// cleared and rebuilt.
	/// </summary>
	void findNeighbors()
	{
		foreach (HexTile tile in hexes)
		{
			tile.triangles.Clear();
		}

		foreach (Triangle tri in triangles)
		{
			foreach (Triangle otherTri in triangles)
			{
				if (tri == otherTri)
				{
					continue;
				}

				if (edgeMatch(tri.hexA, tri.hexB, otherTri.hexA, otherTri.hexB, otherTri.hexC))
				{
					tri.nbAB = otherTri;
				}
				if (edgeMatch(tri.hexB, tri.hexC, otherTri.hexA, otherTri.hexB, otherTri.hexC))
				{
					tri.nbBC = otherTri;
				}
				if (edgeMatch(tri.hexC, tri.hexA, otherTri.hexA, otherTri.hexB, otherTri.hexC))
				{
					tri.nbCA = otherTri;
				}
			}

			hexes[tri.hexA].triangles.Add(tri);
			hexes[tri.hexB].triangles.Add(tri);
			hexes[tri.hexC].triangles.Add(tri);
		}
	}

	/// <summary>
	/// True when a-b is one of the other triangle's three edges, in either direction.
	/// </summary>
	bool edgeMatch(int a, int b, int otherA, int otherB, int otherC)
	{
		return (a == otherA && b == otherB) || (a == otherB && b == otherC) || (a == otherC && b == otherA) ||
			(b == otherA && a == otherB) || (b == otherB && a == otherC) || (b == otherC && a == otherA);
	}
}

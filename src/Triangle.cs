/*
 * Triangle of a sphere mesh: it holds three indices into a HexTile list, the neighbouring triangle
 * across each edge and a scratch vertex index; getCenter averages the three vertex positions.
 */
using UnityEngine;
using System;

[Serializable]
public class Triangle
{
	public int hexA;
	public int hexB;
	public int hexC;

	public Triangle nbAB;
	public Triangle nbBC;
	public Triangle nbCA;

	[HideInInspector]
	public int tempVert; // temporary place for vert calculations

	public Triangle(int a, int b, int c)
	{
		hexA = a;
		hexB = b;
		hexC = c;

		nbAB = null;
		nbBC = null;
		nbCA = null;
	}

	public Vector3 getCenter(HexTile[] tiles)
	{
		Vector3 center = tiles[hexA].vertPos;
		center += tiles[hexB].vertPos;
		center += tiles[hexC].vertPos;
		center /= 3;
		return center;
	}
}

/*
 * Extension helpers that shuffle a list in place and mirror a direction about a surface normal.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class FlockHelper {
	public static void Shuffle<T>(this IList<T> list)
	{
		// Fisher-Yates
		System.Random randomza = new System.Random();
		int count = list.Count;
		while (count > 1)
		{
			--count;
			// Next(count + 1) picks from 0 through count, so an item may stay put. Lists of zero
			// or one item are left unchanged.
			int index = randomza.Next(count + 1);
			T value = list[index];
			list[index] = list[count];
			list[count] = value;
		}
	}
	
	public static Vector3 ReflectVector(Vector3 surfaceUpNormalized, Vector3 incommingDirection)
	{
		// This computes d − 2(d·n)n, with n assumed unit length. For example, n=(0,1,0) and
		// d=(1,−1,0) give (1,1,0).
		return (2 * -Vector3.Dot(incommingDirection, surfaceUpNormalized)) * surfaceUpNormalized + incommingDirection;           // Reverses the direction of vector u
	}
}

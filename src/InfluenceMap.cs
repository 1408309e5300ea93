/*
 * Holds one float per tile, each set to zero at construction; the property returns the live array
 * rather than a copy.
 */
using UnityEngine;

public class InfluenceMap
{

	private float[] influenceValues;

	public InfluenceMap(int _count)
	{
		influenceValues = new float[_count];
		for (int i = 0; i < _count; i++)
		{
			influenceValues[i] = 0;
		}
	}

	public float[] InfluenceValues
	{
		get
		{
			return influenceValues;
		}
		set
		{
			influenceValues = value;
		}
	}
}

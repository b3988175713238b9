/*
 * Returns random values from 1 to 100 inclusive; Unity's int Range excludes its maximum, hence
 * 101.
 */
using UnityEngine;

public class RandomExtra
{
	public static int Range1To100Int()
	{
		return UnityEngine.Random.Range(1, 101);
	}

	public static float Range1To100Float()
	{
		return UnityEngine.Random.Range(1f, 100f);
	}
}

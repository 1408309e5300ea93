// Stand-in for UnityEngine.Random (Unity 4.x API): only the members the game calls, backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = System.Random.Shared;

		public static float value { get { return (float)rng.NextDouble(); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// The upper bound is excluded, as in Unity; an empty range gives min.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}

// Stand-in for UnityEngine.Random: game-facing random numbers backed by a System.Random that can be reseeded.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random rng = new System.Random();

		internal static void ResetSeed(int seed) { rng = new System.Random(seed); }

		// Between 0 and 1, both ends possible (the float rounding of values just under 1 gives 1).
		public static float value { get { return (float)rng.NextDouble(); } }

		// max is exclusive; equal ends give min, and a reversed range gives a value in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return rng.Next(min, max);
			return rng.Next(max + 1, min + 1);
		}

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}

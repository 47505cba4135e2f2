// Stand-in for the Unity engine's Random: deterministic, from a seeded System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		// The engine's reset: start the sequence again from seed.
		internal static void Reset(int seed) { rng = new System.Random(seed); }

		// In [0, 1], both ends included.
		public static float value => rng.Next(0x1000001) / (float)0x1000000;

		// In [min, max], both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;

		// In [min, max): max excluded; min when the range is empty.
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
	}
}

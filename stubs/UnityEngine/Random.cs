// Stand-in for Unity's UnityEngine.Random: random numbers on one shared System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// 0..1 inclusive.
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		// min inclusive, max exclusive (min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		// min..max inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}

// Stand-in for Unity's Random: seedable pseudo-random numbers.
namespace UnityEngine {
	public static class Random {
		static int s_Seed;
		static System.Random s_Rng = new System.Random(0);

		public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }
		// 0..1 inclusive.
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }
		// min inclusive, max exclusive (returns min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
		// min and max inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}

// Stand-in for UnityEngine.Random (Unity engine core): the engine's shared random numbers, seedable with
// InitState; a float range includes both ends, an int range excludes its maximum.
namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random s_Random = new System.Random();

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		// In [0, 1], both ends included.
		public static float value { get { return (float)(s_Random.Next(0, 0x1000001) / (double)0x1000000); } }

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
				return minInclusive;
			if (minInclusive > maxExclusive)
				return maxExclusive + 1 + s_Random.Next(minInclusive - maxExclusive);
			return s_Random.Next(minInclusive, maxExclusive);
		}

		// A point inside the circle of radius 1.
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Random.NextDouble() * 2.0 * System.Math.PI;
				double radius = System.Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
			}
		}
	}
}

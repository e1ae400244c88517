// Stand-in for UnityEngine.Random: a pseudo-random source.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random();

		/// <summary>An int in [minInclusive, maxExclusive); min when the range is empty.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive <= minInclusive) return minInclusive;
			return s_rng.Next(minInclusive, maxExclusive);
		}

		/// <summary>A float in [min, max] (both ends included).</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		/// <summary>A float in [0, 1].</summary>
		public static float value
		{
			get { return (float)(s_rng.Next(0, 0x1000001) / (double)0x1000000); }
		}
	}
}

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
	}
}

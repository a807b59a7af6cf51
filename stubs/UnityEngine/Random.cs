// Stand-in for UnityEngine.Random: a System.Random behind the engine's static random API.
namespace UnityEngine
{
	public static class Random
	{
		internal static System.Random Source = new System.Random();

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (float)(Source.Next(0, 16777217) / 16777216.0); }
		}

		/// <summary>An int in [min, max): the maximum is excluded; min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? Source.Next(min, max) : min;
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>Lets tests and the host make UnityEngine.Random repeatable.</summary>
	public static class RandomSeed
	{
		public static void Set(int seed)
		{
			UnityEngine.Random.Source = new System.Random(seed);
		}
	}
}

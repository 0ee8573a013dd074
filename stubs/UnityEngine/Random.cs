// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
namespace UnityEngine
{
	/// <summary>Unity's global random numbers.</summary>
	public static class Random
	{
		static System.Random s_random = new System.Random();

		/// <summary>A float in [0, 1].</summary>
		public static float value
		{
			get { return (float)(s_random.Next(0, 0x1000001) / (double)0x1000000); }
		}

		/// <summary>A float in [min, max] (inclusive).</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int in [min, max) (max excluded); min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_random.Next(min, max);
		}
	}
}

namespace President
{
	/// <summary>
	/// Integer maths that Mathf only has for floats.
	/// </summary>
	public static class Mathi
	{
		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static long Max(long a, long b)
		{
			return a > b ? a : b;
		}
	}
}

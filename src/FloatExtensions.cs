namespace President
{
	public static class FloatExtensions
	{
		/// <summary>
		/// The nearest int, with the rounding of Round.ToInt (halves go to the even neighbour).
		/// Grid coordinates held as floats become cell indices this way.
		/// </summary>
		public static int ToInt(this float value)
		{
			return Round.ToInt(value);
		}
	}
}

namespace President
{
	public static class StringExtensions
	{
		/// <summary>
		/// string.Format with this string as the format: "x {0}".F(3) gives "x 3".
		/// </summary>
		public static string F(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}

using System;

namespace President
{
	public static class DateTimeExtensions
	{
		static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Whole seconds since 1970-01-01 00:00, counted the way ObjSerializer writes a DateTime
		/// (the value is taken as UTC and rounded down), so it reads back to the same second.
		/// </summary>
		public static long UnixTime(this DateTime time)
		{
			return (long)Math.Floor((time - s_epoch).TotalSeconds);
		}
	}
}

using System;

namespace President
{
	/// <summary>
	/// Time spans as the HUD and the building info show them.
	/// </summary>
	public static class TimeFormatter
	{
		/// <summary>
		/// A clock for remaining times, hours not wrapped at a day: 1:05:09, 27:00:00. A negative
		/// span shows 0:00:00.
		/// </summary>
		public static string FormatTimeSpanForGameUI(TimeSpan span)
		{
			if (span < TimeSpan.Zero)
			{
				span = TimeSpan.Zero;
			}
			return string.Format("{0}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
		}

		/// <summary>
		/// The two largest units, localized, e.g. 1 hour 30 minutes.
		/// </summary>
		public static string FormatTimeSpanForBuildingCategoryInfo(TimeSpan span)
		{
			return LanguageHelper.FormatTimeSpan(span, 2);
		}
	}
}

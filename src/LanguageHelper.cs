using System;
using System.Text;
using Common_msg = Message.Common_msg;

namespace President
{
	/// <summary>
	/// Localized time spans (units from the TIMESPAN_FORMAT_* texts) and dates in local time.
	/// </summary>
	public static class LanguageHelper
	{
		static readonly Common_msg[] s_unitFormats =
		{
			Common_msg.TIMESPAN_FORMAT_DAY,
			Common_msg.TIMESPAN_FORMAT_HOUR,
			Common_msg.TIMESPAN_FORMAT_MIN,
			Common_msg.TIMESPAN_FORMAT_SEC,
		};

		/// <summary>
		/// At most `units` units, from the largest that is not zero down towards seconds: with 3,
		/// 1 day 2 hours 5 minutes 9 seconds gives days, hours and minutes, and 0:02:07 gives
		/// minutes and seconds. A span under one second (or negative) gives 0 seconds.
		/// </summary>
		public static string FormatTimeSpan(this TimeSpan span, int units = 3)
		{
			if (span < TimeSpan.Zero)
			{
				span = TimeSpan.Zero;
			}
			var values = new[] { span.Days, span.Hours, span.Minutes, span.Seconds };
			var first = 0;
			while (first < values.Length - 1 && values[first] == 0)
			{
				first++;
			}
			var builder = new StringBuilder();
			for (var i = first; i < values.Length && i < first + Math.Max(units, 1); i++)
			{
				builder.Append(string.Format(GameString.GetString(s_unitFormats[i]), values[i]));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Only the largest unit that is not zero.
		/// </summary>
		public static string FormatTimeSpanSimple(TimeSpan span)
		{
			return FormatTimeSpan(span, 1);
		}

		/// <summary>
		/// Local date and time, e.g. 2015/07/01 09:05.
		/// </summary>
		public static string FormatDateTime(this DateTime time)
		{
			return time.ToLocalTime().ToString("yyyy/MM/dd HH:mm");
		}

		/// <summary>
		/// Local date and time without the year, e.g. 07/01 09:05.
		/// </summary>
		public static string FormatDateTimeSort(DateTime time)
		{
			return time.ToLocalTime().ToString("MM/dd HH:mm");
		}
	}
}

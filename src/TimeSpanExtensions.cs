using System;
using President.Models;

namespace President
{
	/// <summary>
	/// Scaling time spans. Whole-number factors stay exact in ticks; fractional ones truncate to
	/// the tick (100 ns), e.g. 10 minutes times 0.5 gives 5 minutes.
	/// </summary>
	public static class TimeSpanExtensions
	{
		public static TimeSpan Mul(this TimeSpan span, long value)
		{
			return TimeSpan.FromTicks(span.Ticks * value);
		}

		public static TimeSpan Mul(this TimeSpan span, double value)
		{
			return TimeSpan.FromTicks((long)(span.Ticks * value));
		}

		/// <summary>
		/// The scaled span (as ScalableTimeSpan.timeSpan reads it) times value.
		/// </summary>
		public static TimeSpan Mul(this ScalableTimeSpan span, long value)
		{
			return span.timeSpan.Mul(value);
		}

		public static TimeSpan Mul(this ScalableTimeSpan span, double value)
		{
			return span.timeSpan.Mul(value);
		}

		/// <summary>
		/// Integer division of the ticks, e.g. 1 hour divided by 100 gives 36 seconds.
		/// </summary>
		public static TimeSpan Div(this TimeSpan span, long value)
		{
			return TimeSpan.FromTicks(span.Ticks / value);
		}

		public static TimeSpan Div(this TimeSpan span, double value)
		{
			return TimeSpan.FromTicks((long)(span.Ticks / value));
		}
	}
}

/*
 * Formats a value for display with invariant-culture thousands separators and no decimal places,
 * trying numeric conversion first, then IFormattable, then plain ToString; null gives an empty
 * string.
 */
using System;
using System.Globalization;

namespace President
{
	/// <summary>
	/// Numbers with thousands separators, as the HUD shows them: 1234567 gives 1,234,567.
	/// </summary>
	public static class NumericValueFormatter
	{
		public static string FormatNumericSeparatorForGameUI(this object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (value is IConvertible)
			{
				// Strings are IConvertible too, so a numeric string such as "1234567" is parsed
				// and comes back as "1,234,567".
				return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("N0", CultureInfo.InvariantCulture);
			}
			var formattable = value as IFormattable;
			if (formattable != null)
			{
				return formattable.ToString("N0", CultureInfo.InvariantCulture);
			}
			return value.ToString();
		}
	}
}

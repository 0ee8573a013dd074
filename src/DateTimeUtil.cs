using System;

/// <summary>
/// Named moments and day boundaries. A default DateTime marks a time that is not set
/// (IsValid, in AgeVerification.cs); Never lies after every real time.
/// </summary>
public static partial class DateTimeUtil
{
  /// <summary>
  /// The unset time.
  /// </summary>
  public static readonly DateTime Default = default(DateTime);

  /// <summary>
  /// The time of something that has not started (or been completed) yet; IsValid is false for it.
  /// </summary>
  public static readonly DateTime NotStarted = default(DateTime);

  /// <summary>
  /// The end of something that never ends.
  /// </summary>
  public static readonly DateTime Never = DateTime.MaxValue;

  public static DateTime Max(this DateTime a, DateTime b)
  {
    return a > b ? a : b;
  }

  /// <summary>
  /// Midnight at the start of time's day.
  /// </summary>
  public static DateTime GetZeroHour(DateTime time)
  {
    return time.Date;
  }

  /// <summary>
  /// Midnight at the start of the day after time's day.
  /// </summary>
  public static DateTime GetNextZeroHour(DateTime time)
  {
    return time.Date.AddDays(1);
  }
}

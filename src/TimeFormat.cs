/*
 * Formats seconds as whole seconds plus one truncated tenths digit. For example, 12.37 becomes
 * "12.3", and the millisecond overload turns 1500 into "1.5".
 */
using UnityEngine;

public static class TimeFormat
{
	public static string ToString(float timeSec)
	{
		int sec = Mathf.FloorToInt(timeSec);
		int sub = Mathf.FloorToInt((timeSec - sec) * 10);
		return string.Format("{0}.{1}", sec, sub);
	}

	public static string ToString(int timeMSec)
	{
		return ToString(timeMSec / 1000f);
	}
}

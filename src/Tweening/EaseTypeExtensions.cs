/*
 * Turns an EaseType into a Method delegate by using reflection to find the public static method of
 * the same name on Methods.
 */
using UnityEngine;
using Method = President.Tweening.TweeningContext.Method;

namespace President.Tweening
{
	public static class EaseTypeExtensions
	{
		public static Method ToMethod(this EaseType type)
		{
			var method = typeof(Methods).GetMethod(type.ToString());
			// The returned delegate reuses this one argument array on every call. If no method
			// matched, the failure shows only when the delegate is invoked.
			var arr = new object[3];
			return (x, y, z) =>
			{
				arr[0] = x;
				arr[1] = y;
				arr[2] = z;
				return (float)method.Invoke(null, arr);
			};
		}
	}
}

/*
 * Declares a selector-based Sum extension in the System.Linq namespace; it returns 0 without
 * reading the collection.
 */
using System;
using System.Collections.Generic;

namespace System.Linq
{
	public static class JitDetector
	{
		#region Aggregate functions
		//Sum
		public static int Sum<T>(this IEnumerable<T> collection, Func<T,int> func)
		{ return 0; }
		#endregion
	}
}

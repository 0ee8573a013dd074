/*
 * LINQ-style helpers over sequences: repeating, folding, sorting into a new list, picking a
 * minimum or maximum with a default for empty input, finding an index, and filtering out nulls or
 * one reference. Most are lazy Where wrappers or single passes through an enumerator. The Any
 * overloads for List and Queue read Count instead of enumerating.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President
{
	public static class IEnumerableExtensions
	{
		private static Logger logger = new Logger ("enumerable");

		/// <summary>
		/// Lazy; src is enumerated afresh on each of num passes, and num of 0 or less yields
		/// nothing.
		/// </summary>
		public static IEnumerable<T> Repeat<T> (this IEnumerable<T> src, int num){
			for (int i = 0; i < num; i++) {
				foreach (var v in src) {
					yield return v;
				}
			}
		}

		/// <summary>
		/// Enumerates src once and hands back the same source, so a lazy query runs again when the
		/// result is used.
		/// </summary>
		public static IEnumerable<T> Dump<T>(this IEnumerable<T> src, string label){
			foreach (var v in src) {
			}

			return src;
		}

		public static string Dumped<T> (this IEnumerable<T> src){
			return string.Join (", ", src.Select(x => x.ToString()).ToArray ());
		}

        /// <summary>
        /// Left fold with the element passed first: summing 1, 2, 3 from 0 with (v, s) =&gt; v + s
        /// gives 6.
        /// </summary>
        public static TDST Inject<TSRC, TDST>(this IEnumerable<TSRC> src, TDST sum, Func<TSRC, TDST, TDST> func){
            foreach(var v in src){
                sum = func(v, sum);
            }
            return sum;
        }

		public static List<T> Sorted<T> (this IEnumerable<T> src, Comparison<T> comp)
		{
			// Sorts a copy, so the source is left unchanged.
			var list = new List<T> (src);
			list.Sort (comp);

			return list;
		}

		public static IEnumerable<T> NotNull<T> (this IEnumerable<T> src) where T : class
		{
			return src.Where (x => x != null);
		}

		public static T MinOrDefault<T, S> (this IEnumerable<T> src, Func<T, S> func) where S : IComparable
		{
			var enumerator = src.GetEnumerator ();
			// Empty input gives default(T), e.g. null for classes, instead of throwing.
			if (!enumerator.MoveNext ()) {
				return default(T);
			}

			var min = enumerator.Current;
			var minKey = func (min);

			while (enumerator.MoveNext ()) {
				var cur = enumerator.Current;
				var curKey = func (cur);

				// Only a strictly smaller key replaces the current one, so among ties the first
				// element wins; MaxOrDefault does the same for larger keys.
				if (minKey.CompareTo (curKey) > 0) {
					min = cur;
					minKey = curKey;
				}
			}

			return min;
		}

		public static T MinOrDefault<T> (this IEnumerable<T> src, IComparer<T> comparer)
		{
			var enumerator = src.GetEnumerator ();
			if (!enumerator.MoveNext ()) {
				return default(T);
			}

			var min = enumerator.Current;

			while (enumerator.MoveNext ()) {
				var cur = enumerator.Current;

				if (comparer.Compare(min,cur) > 0) {
					min = cur;
				}
			}

			return min;
		}

		public static T MaxOrDefault<T, S> (this IEnumerable<T> src, Func<T, S> func) where S : IComparable
		{
			var enumerator = src.GetEnumerator ();
			if (!enumerator.MoveNext ()) {
				return default(T);
			}

			var max = enumerator.Current;
			var maxKey = func (max);

			while (enumerator.MoveNext ()) {
				var cur = enumerator.Current;
				var curKey = func (cur);

				if (maxKey.CompareTo (curKey) < 0) {
					max = cur;
					maxKey = curKey;
				}
			}

			return max;
		}

		public static T MaxOrDefault<T> (this IEnumerable<T> src, IComparer<T> comparer)
		{
			var enumerator = src.GetEnumerator ();
			if (!enumerator.MoveNext ()) {
				return default(T);
			}

			var max = enumerator.Current;

			while (enumerator.MoveNext ()) {
				var cur = enumerator.Current;

				if (comparer.Compare(max,cur) < 0) {
					max = cur;
				}
			}

			return max;
		}

		public static int FindIndex<T>(this IEnumerable<T> collection, Func<T, bool> target) where T : class
		{
			// Counts positions until the first match; a match on the third element returns 2, and
			// no match returns -1.
			var index = 0;
			foreach (var x in collection)
			{
				if (target(x)) {
					return index;
				}
				else {
					index++;
				}
			}

			return -1;
		}

		public static IEnumerable<T> Except<T>(this IEnumerable<T> collection, T except) where T : class
		{
			// With T constrained to class, != compares references, so objects that are equal but
			// distinct are kept.
			return collection.Where(x => x != except);
		}

		/// <summary>
		/// Being more specific than the LINQ overload, this is chosen for List receivers called
		/// without a predicate.
		/// </summary>
		public static bool Any<T>(this List<T> collection)
		{
			return collection.Count > 0;
		}

		public static bool Any<T>(this Queue<T> collection)
		{
			return collection.Count > 0;
		}
	}
}

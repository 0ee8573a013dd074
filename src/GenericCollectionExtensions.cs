/*
 * Small helpers for standard collections. Reset clears a collection in place and returns it so
 * calls can chain. HashSet gets an AddRange, arrays get a clamped lookup, and sequences can be
 * turned into dictionaries.
 */
using System;
using System.Collections.Generic;

namespace President
{

    public static class GenericCollectionExtensions
    {
        public static List<T> Reset<T>(this List<T> list)
        {
            list.Clear ();
            return list;
        }
        
        public static HashSet<T> Reset<T>(this HashSet<T> hashSet)
        {
            hashSet.Clear ();
            return hashSet;
        }

        /// <summary>
        /// Clears first, then copies; duplicates in from collapse to one entry.
        /// </summary>
        public static HashSet<T> Reset<T>(this HashSet<T> hashSet, IEnumerable<T> from)
        {
            hashSet.Clear ();
            foreach (var v in from)
            {
                hashSet.Add (v);
            }
            return hashSet;
        }

        public static void AddRange<T>(this HashSet<T> hashSet, IEnumerable<T> range)
        {
            foreach (var v in range)
            {
                hashSet.Add (v);
            }
        }

        public static Queue<T> Reset<T>(this Queue<T> queue)
        {
            queue.Clear ();

            return queue;
        }

        /// <summary>
        /// Any index at or past the last slot returns the last element: with a 3-element array,
        /// indexes 2, 3 and 10 all give arr[2].
        /// </summary>
        public static T GetOrLast<T>(this T[] arr, int index)
        {
            if (index >= arr.Length - 1) {
                return arr [arr.Length - 1];
            } else {
                return arr [index];
            }

        }

        /// <summary>
        /// Keys come from func; when two values give the same key the later one overwrites the
        /// earlier, so no duplicate-key exception is thrown.
        /// </summary>
        public static Dictionary<T1, T2> ToDic<T1, T2>(this IEnumerable<T2> values, Func<T2, T1> func)
        {
            var dic = new Dictionary<T1, T2> ();

            foreach (var v in values)
            {
                dic [func (v)] = v;
            }

            return dic;
        }

        /// <summary>
        /// Each value becomes the key and func's result its value; a repeated value keeps the last
        /// result.
        /// </summary>
        public static Dictionary<T2, T1> ToDicRev<T1, T2>(this IEnumerable<T2> values, Func<T2, T1> func)
        {
            var dic = new Dictionary<T2, T1> ();

            foreach (var v in values)
            {
                dic [v] = func (v);
            }

            return dic;
        }

        /// <summary>
        /// Returns default(T2), such as null or 0, when the key is absent.
        /// </summary>
        public static T2 GetOrDefault<T1, T2>(this Dictionary<T1, T2> dic, T1 key)
        {
            T2 v = default(T2);
            dic.TryGetValue (key, out v);
            return v;
        }

    }

}

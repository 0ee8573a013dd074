/*
 * Extension helpers for lists and arrays: null-or-empty checks, clearing with a per-item
 * finalizer, first-or-default lookups, in-place shuffling and a readable dump of byte arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace President
{
    /// <summary>
    /// 便利処理用のeclectionExtension
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// listがnullEmptyならtrueを返します
        /// </summary>
        public static bool IsNullOrEmpty<T>(this List<T> collection)
        {
            if (collection == null)
            {
                return true;
            }

            if (collection.Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// リストの要素を削除します.要素削除前に処理を加えることができます.
        /// </summary>
        public static void Clear<T>(this List<T> collection, Action<T> finalizer)
        {
            // Every finalizer runs before anything is removed; if one throws, the list is left
            // unchanged.
            foreach (var item in collection)
            {
                finalizer(item);
            }

            collection.Clear();
        }


        /// <summary>
        /// 配列の要素がなければデフォルト値を返します
        /// </summary>
        public static T FirstOrDefault<T>(this T[] collection)
        {
            // These overloads index directly, so a null array or list throws instead of giving
            // default.
            return collection.Length > 0 ? collection[0] : default(T);
        }


        /// <summary>
        /// リストの要素がなければデフォルト値を返します
        /// </summary>
        public static T FirstOrDefault<T>(this List<T> collection)
        {
            return collection.Count > 0 ? collection[0] : default(T);
        }


        /// <summary>
        /// 配列の値をシャッフルする
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            System.Random random = new System.Random();

            int n = list.Count;

            while (n > 1)
            {
                n--;

                // Fisher–Yates: for each n from the end, k is drawn from 0..n inclusive and the
                // two items swap. With 3 items, position 2 swaps with any of 0..2, then position 1
                // with 0 or 1.
                int k = random.Next(n + 1);
                T value = list[k];

                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// byte配列を見やすい文字列にして返す
        /// </summary>
        public static string Format(this byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{");
            foreach (var code in bytes)
            {
                // Every byte is followed by a comma, so {1, 2} formats as "{1,2,}".
                sb.Append(code.ToString() + ",");
            }
            sb.Append("}");

            return sb.ToString();
        }
    }
}

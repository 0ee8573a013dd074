/*
 * Converts hashed values into CollectionManager references and back, and filters values down to
 * those still present in a collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;

namespace President
{
    static class CollectionManagerExtensions
    {
        /// <summary>
        /// ハッシュへの参照
        /// </summary>
        public static CollectionManager<T>.Ref Reference<T>(this T value) where T : IHasHash
        {
            return new CollectionManager<T>.Ref(value);
        }

        /// <summary>
        /// ハッシュへの参照のコレクション
        /// </summary>
        public static IEnumerable<CollectionManager<T>.Ref> References<T>(this IEnumerable<T> col) where T : IHasHash
        {
            return col.Select(x => new CollectionManager<T>.Ref(x));
        }

        static public IEnumerable<T> Values<T>(this IEnumerable<CollectionManager<T>.Ref> refs, CollectionManager<T> col) where T : IHasHash
        {
            // Each reference is resolved through the given collection lazily, as the sequence is
            // enumerated.
            return refs.Select(x => x.GetValue(col));
        }

        /// <summary>
        /// コレクションから削除されないよう保護する.
        /// </summary>
        public static IEnumerable<T> ProtectFromRemove<T>(this IEnumerable<T> ts, CollectionManager<T> col) where T : IHasHash
        {
            // Because this is an iterator, the input is copied with ToArray when enumeration
            // starts, so the source may change while results are yielded. Only items whose hash
            // the collection still contains are returned.
            foreach (var t in ts.ToArray())
            {
                if (col.Contains(t.hash))
                {
                    yield return t;
                }
            }
        }
    }
}

/*
 * Extension helpers that convert between definition objects and their references, and between
 * hash-identified models and CollectionManager references. Each one is a lazy iterator: nothing is
 * converted until the result is enumerated, and enumerating again converts again.
 */
using President.Models.Defs;
using System.Collections.Generic;

namespace President.Models {
    public static class ModelExtensions {
        public static IEnumerable<Def<T>.Ref> Reference<T>(
            this IEnumerable<Def<T>> collection)
            where T : Def {
            foreach (var key in collection) {
                yield return key.Reference;
            }
        }

        public static IEnumerable<T> Values<T>(
            this IEnumerable<Def<T>.Ref> collection)
            where T : Def {
            foreach (var key in collection) {
                yield return key.Value;
            }
        }

        public static IEnumerable<CollectionManager<T>.Ref> Reference<T>(
            this IEnumerable<T> collection)
            where T : IHasHash {
            foreach (var key in collection) {
                yield return new CollectionManager<T>.Ref(key);
            }
        }

        /// <summary>
        /// References are resolved against the manager passed in, so the same references can be
        /// read from different collections.
        /// </summary>
        public static IEnumerable<T> Values<T>(
            this IEnumerable<CollectionManager<T>.Ref> collection, CollectionManager<T> manager)
            where T : IHasHash {
            foreach (var key in collection) {
                yield return key.GetValue(manager);
            }
        }
    }
}

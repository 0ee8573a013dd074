/*
 * Equality comparer for Vector2 that uses Vector2's own == operator and GetHashCode; one shared
 * instance is kept in comparer.
 */
using System.Collections.Generic;

namespace President
{
    public class Vector2Comparer : IEqualityComparer<UnityEngine.Vector2>
    {
        public static Vector2Comparer comparer = new Vector2Comparer();

        public bool Equals(UnityEngine.Vector2 v1, UnityEngine.Vector2 v2){
            return v1 == v2;
        }

        public int GetHashCode(UnityEngine.Vector2 v){
            return v.GetHashCode ();
        }
    }
}

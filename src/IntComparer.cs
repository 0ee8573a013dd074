/*
 * Equality comparer for int using plain value equality and the standard hash; one shared instance
 * is kept in comparer.
 */
using System.Collections.Generic;

namespace President
{
    public class IntComparer : IEqualityComparer<int>
    {
        public static IntComparer comparer = new IntComparer();

        public bool Equals(int v1, int v2){
            return v1 == v2;
        }

        public int GetHashCode(int v){
            return v.GetHashCode ();
        }
    }
}

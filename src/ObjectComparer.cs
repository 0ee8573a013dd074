/*
 * Equality comparer in which == on object compares references, so two equal boxed values count as
 * different.
 */
using System.Collections.Generic;

namespace President
{
    public class ObjectComparer : IEqualityComparer<object>
    {
        public static ObjectComparer comparer = new ObjectComparer();

        public bool Equals(object v1, object v2){
            return v1 == v2;
        }

        public int GetHashCode(object v){
            return v.GetHashCode ();
        }
    }
}

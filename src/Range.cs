/*
 * Holds a serializable integer interval whose Contains test includes both ends.
 */
using System;

namespace President
{
    [Serializable]
    public class Range
    {
        public int from;
        public int to;

        public Range() { }

        public Range(int from, int to)
        {
            this.from = from;
            this.to = to;
        }

        public bool Contains(int value)
        {
            return (from <= value) && (value <= to);
        }

        /// <summary>
        /// Create(10, 3) gives 7..13. If from exceeds to, Contains is false for every value.
        /// </summary>
        public static Range Create(int middle, int edge)
        {
            return new Range(middle - edge, middle + edge);
        }
    }
}

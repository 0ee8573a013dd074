/*
 * Rounding helpers. Mathf.Round and Math.Round both send .5 to the even neighbour, so 2.5 gives 2
 * and 3.5 gives 4.
 */
using System;
using UnityEngine;

namespace President
{
    public class Round
    {
        public static int ToInt(double value)
        {
            // The double is converted to float before rounding.
            return (int)Mathf.Round((float)value);
        }

        public static int ToInt(float value)
        {
            return (int)Mathf.Round(value);
        }

        public static long ToLong(double value)
        {
            return (long)Math.Round(value);
        }

        public static long ToLong(float value)
        {
            return (long)Mathf.Round(value);
        }
    }
}

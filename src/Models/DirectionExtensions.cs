/*
 * Maps the four Direction values to grid offsets, opposite directions and bit flags through arrays
 * indexed by the enum's integer value, so the array order must follow Direction's underlying
 * values. Neighbor expansion adds each offset to a position, and Match tests whether a set of
 * directions contains the opposite of a given one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models
{
    public static class DirectionExtensions
    {
        public static readonly Direction[] All = { Direction.UL, Direction.UR, Direction.BL, Direction.BR };

        /// <summary>
        /// Entries at indices 0 and 3, and at 1 and 2, are negations of each other, matching the
        /// pairs swapped in s_reverses.
        /// </summary>
        private static readonly Vector2[] s_vectors =
        {
            new Vector2(0, -1),
            new Vector2(1, 0),
            new Vector2(-1, 0),
            new Vector2(0, 1),
        };

        private static readonly Direction[] s_reverses =
        {
            Direction.BR,
            Direction.BL,
            Direction.UR,
            Direction.UL,
        };

        public static Vector2 GetVector(this Direction direction)
        {
            return s_vectors[(int) direction];
        }

        public static IEnumerable<Vector2> ExpandFourDirections(this Vector2 v)
        {
            // Yields the four neighbors in the order of All, without the starting point.
            return All.Select(x => x.GetVector() + v);
        }

        public static IEnumerable<Vector2> ExpandFourDirectionsIncludeSelf(this Vector2 v)
        {
            // The starting point comes first, then the same four neighbors as
            // ExpandFourDirections.
            yield return v;
            foreach (var d in All) {
                yield return d.GetVector() + v;
            }
        }

        public static Direction Reverse(this Direction direction)
        {
            return s_reverses[(int) direction];
        }

        public static bool Match(this IEnumerable<Direction> directions, Direction direction)
        {
            // The given direction is flipped before testing, so a set containing UR matches BL.
            // Any shared bit gives a nonzero AND.
            return ((directions.ToBit() & direction.Reverse().ToBit())) > 0;
        }

        public static IEnumerable<Direction> Reverse(this IEnumerable<Direction> directions)
        {
            return directions.Select(x => x.Reverse());
        }

        public static int ToBit(this Direction direction)
        {
            // The shift is offset by one, so an enum value of 0 gives 2 and 3 gives 16; bit 0 is
            // never set.
            return 1 << ((int) direction + 1);
        }

        public static int ToBit(this IEnumerable<Direction> directions)
        {
            // ORs each direction's flag together, so duplicates do not change the result and an
            // empty sequence gives 0.
            int bit = 0;
            foreach (var o in directions) {
                bit = (bit | o.ToBit());
            }
            return bit;
        }
    }
}

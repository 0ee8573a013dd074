/*
 * Null-tolerant readers of a LevelDef's people and value fields that return 0 when the def is
 * null; the Ref overload reads SafeValue first and then applies the same check.
 */
using UnityEngine;

namespace President.Models.Defs
{
    static class LevelDefExtensions
    {
        public static long GetPeople(this Def<LevelDef>.Ref level)
        {
            return level.SafeValue.GetPeople();
        }
        public static long GetPeople(this LevelDef level)
        {
            if (level == null)
                return 0;
            return level.people;
        }

        public static int GetValue(this LevelDef level)
        {
            if (level == null)
                return 0;
            return level.value;
        }
    }
}

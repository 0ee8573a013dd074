/*
 * Three happening sizes, SMALL, MEDIUM and LARGE, implicitly numbered 0, 1 and 2.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum HappeningSize
    {
        SMALL,
        MEDIUM,
        LARGE,
    }
}

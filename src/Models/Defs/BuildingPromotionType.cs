/*
 * Two building promotion kinds, PROMOTION and RANKUP, implicitly numbered 0 and 1.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum BuildingPromotionType
    {
        PROMOTION,
        RANKUP,
    }
}

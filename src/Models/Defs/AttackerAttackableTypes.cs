/*
 * Lists seven attackable categories, DUMMY through DEFENSE, implicitly numbered 0 to 6 in
 * declaration order.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum AttackerAttackableTypes
    {
        DUMMY,
        RESIDENTIAL,
        COMMERCIAL,
        INDUSTRIAL,
        INFRASTRUCTURE,
        HEAD_OFFICE,
        DEFENSE,
    }
}

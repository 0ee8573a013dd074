/*
 * Ability kinds with explicit values, from DUMMY at 0 through DEFENCE at 6.
 */
using UnityEngine;

namespace President.Models.abilities
{
    public enum AbilityType {
		DUMMY=0,
		TAKE_HAPPENING=1,
		COLLECT_COIN=2,
		COLLECT_ITEM=3,
		ATTACK_HEAD_OFFICE=4,
		ATTACK_AROUND_DEFENSE_BUILDING=5,
		DEFENCE=6,
	}
}

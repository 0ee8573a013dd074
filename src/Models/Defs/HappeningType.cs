/*
 * NONE is pinned to 0, so FIRE through MONSTER take the values 1 to 5 in order.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum HappeningType {
		NONE=0,
		FIRE,
		DISEASE,
		CRIME,
		ANTI_DISEASE,
		MONSTER,
	}
}

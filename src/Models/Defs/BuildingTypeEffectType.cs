/*
 * Two-value enum for building type effects: SELF is 0 and OTHER is 1.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum BuildingTypeEffectType {
		SELF,
		OTHER,
	}
}

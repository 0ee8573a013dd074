/*
 * Enum with a single member, COMPLETE, whose implicit value is 0.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum BuildingTypeMobType {
		COMPLETE
	}
}

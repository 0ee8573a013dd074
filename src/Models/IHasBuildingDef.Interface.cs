/*
 * Exposes a read-only BuildingDef, which IBuildingModel inherits.
 */
using UnityEngine;

namespace President.Models {
	public interface IHasBuildingDef {
		Defs.BuildingDef def { get; } 
	}
}

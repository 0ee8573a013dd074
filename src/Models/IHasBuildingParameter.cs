/*
 * Exposes a read-only BuildingParameterDef, which IBuildingModel inherits.
 */
using UnityEngine;

namespace President.Models {
	public interface IHasBuildingParameter {

		Defs.BuildingParameterDef buildingParam { get; } 
	}
}

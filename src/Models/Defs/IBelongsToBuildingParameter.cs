/*
 * Contract exposing the BuildingParameterDef that an implementer belongs to, read-only.
 */
using UnityEngine;

namespace President.Models.Defs
{
	public interface IBelongsToBuildingParameter
    {
        BuildingParameterDef buildingParam { get; }
    }
}

/*
 * Contract exposing a list of BuildingDef values that an implementer belongs to.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models.Defs
{
	public interface IBelongsToBuildings
    {
        List<BuildingDef> buildings { get; }
    }
}

/*
 * Contract for objects that expose the BuildingDef they belong to, read-only.
 */
using UnityEngine;

namespace President.Models.Defs
{
	public interface IBelongsToBuilding
	{
		BuildingDef building { get; }
    }
}

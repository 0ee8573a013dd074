/*
 * Extends IBelongsToBuilding, so implementers supply both their own building and a separate target
 * BuildingDef.
 */
using UnityEngine;

namespace President.Models.Defs
{
	public interface IHaveTargetBuilding : IBelongsToBuilding
	{
		BuildingDef target { get; }
	}
}

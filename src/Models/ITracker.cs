/*
 * Tracker contract for moving a building into storage, removing or deleting stored buildings by
 * parameter definition, and promoting one building with a set of material buildings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public interface ITracker
	{
		void MoveToStorage(BuildingModel building);
		void RemoveFromStorage(BuildingParameterDef param, BuildingModel building);
		void DeleteFromStorage(BuildingParameterDef param, int count);

		void Promote(BuildingModel b1, IEnumerable<BuildingModel> materials);
	}
}

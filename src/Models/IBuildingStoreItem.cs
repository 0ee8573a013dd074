/*
 * A store item that also exposes the BuildingDef it refers to.
 */
using UnityEngine;

namespace President.Models {
	public interface IBuildingStoreItem : IStoreItem {
		Defs.BuildingDef building { get; }
	}
}

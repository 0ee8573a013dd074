/*
 * Exposes a source BuildingModel together with a position and a rotation flag.
 */
using UnityEngine;

namespace President.Models {
	public interface IBuildingMoving {

		BuildingModel source { get; }

		Vector2 pos { get; }
		bool rotation { get; }
	}
}

/*
 * Exposes a read-only enumerable sequence of Building objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace President.Grid {
	public interface IHasBuildings {
		
		IEnumerable<Building> buildings { get; }
	}
}

/*
 * Passes Cond to the base UserBuildingIndexer as its filter, selecting buildings whose
 * hasHappening is set.
 */
using UnityEngine;

namespace President.Models
{
	public class HappeningBuildingIndexer : UserBuildingIndexer
	{
		public HappeningBuildingIndexer() : base(Cond) { }

		private static bool Cond(BuildingModel building)
		{
			return building.hasHappening;
		}
	}
}

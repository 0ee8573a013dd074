/*
 * Counts the occupied neighboring positions around each building. Adding a building raises both
 * its own and each neighbor's blocksClosed, and removing it lowers them.
 */
using UnityEngine;

namespace President.Models
{
	public class OpenRoadCalculator : IUserBuildingIndexer
	{
		private Buildings m_buildings;

		public OpenRoadCalculator(Buildings buildings)
		{
			m_buildings = buildings;
		}

		public void Dispose()
		{
			m_buildings = null;
		}

		public void Add(BuildingModel building)
		{
			foreach (var position in building.GetNeighboringPositions())
			{
				// Counting is per position, so a neighbor touching on three positions adds 3 to
				// both counters.
				var other = m_buildings.GetAt(position);
				if (other != null)
				{
					other.blocksClosed += 1;
					building.blocksClosed += 1;
				}
			}
		}

		public void Remove(BuildingModel building)
		{
			foreach (var position in building.GetNeighboringPositions())
			{
				var other = m_buildings.GetAt(position);
				if (other != null)
				{
					other.blocksClosed -= 1;
					building.blocksClosed -= 1;
				}
			}
		}
	}
}

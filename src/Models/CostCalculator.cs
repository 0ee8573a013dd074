/*
 * Keeps a running total of GetCost over placed buildings for each group id, which GetCurrent reads
 * back for any def in that group. Buildings without a group are not counted.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	public class CostCalculator : IUserBuildingIndexer
	{
		private Dictionary<int, int> m_buildingCosts = new Dictionary<int, int>();

		public CostCalculator()
		{
		}

		public void Dispose()
		{
			m_buildingCosts.Clear();
			m_buildingCosts = null;
		}

		public void Add(BuildingModel building)
		{
			int? gid = building.GetGroup();
			if (gid != null)
			{
				int groupCost = 0;
				m_buildingCosts.TryGetValue(gid.Value, out groupCost);
				// Example: buildings costing 100 and 50 in group 3 give a total of 150. A group
				// not yet stored starts from 0.
				m_buildingCosts[gid.Value] = groupCost + building.GetCost();
			}
		}

		public void Remove(BuildingModel building)
		{
			int? gid = building.GetGroup();
			if (gid != null)
			{
				int groupCost = 0;
				m_buildingCosts.TryGetValue(gid.Value, out groupCost);
				m_buildingCosts[gid.Value] = groupCost - building.GetCost();
			}
		}

		public int GetCurrent(BuildingDef def)
		{
			int? gid = def.GetGroup();

			if (gid != null)
			{
				int groupCost = 0;
				m_buildingCosts.TryGetValue(gid.Value, out groupCost);
				return groupCost;
			}
			// A def without a group reports 0.
			return 0;
		}
	}
}

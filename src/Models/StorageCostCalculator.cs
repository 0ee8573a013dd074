/*
 * Keeps per-group totals of def cost times a count change, fed through Change and read by
 * GetCurrent; defs without a group are ignored.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	public class StorageCostCalculator
	{
		private Dictionary<int, int> m_buildingCosts = new Dictionary<int, int>();

		public StorageCostCalculator()
		{
		}

		public void Change(BuildingDef building, int diffCount)
		{
			int? gid = building.GetGroup();
			if (gid != null)
			{
				int groupCost = 0;
				m_buildingCosts.TryGetValue(gid.Value, out groupCost);
				// Example: a cost of 20 with diffCount -3 lowers the group total by 60.
				int newCost = groupCost + (building.cost * diffCount);
				m_buildingCosts[gid.Value] = newCost;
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
			return 0;
		}
	}
}

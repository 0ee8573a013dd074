/*
 * Keeps one BuildingGroupDef per building id, filled and emptied by the Indexer add and remove
 * hooks.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class BuildingGroupIndexer : Indexer<BuildingGroupDef>
	{
		Dictionary<int, BuildingGroupDef> m_dictionary = new Dictionary<int, BuildingGroupDef>();

		public override void OnAddElement(BuildingGroupDef o)
		{
			// A later group for the same building id overwrites the earlier entry.
			m_dictionary[o.building.id] = o;
		}

		public override void OnRemoveElement(BuildingGroupDef o)
		{
			m_dictionary.Remove(o.building.id);
		}

		public BuildingGroupDef GetGroup(IHasBuildingDef building)
		{
			BuildingGroupDef result = null;
			// An id with no group leaves result null, which is returned.
			m_dictionary.TryGetValue(building.def.id, out result);
			return result;
		}
	}
}

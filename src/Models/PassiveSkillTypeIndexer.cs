/*
 * Indexes buildings by passive skill type, reading each skill's type from the SubClassAttribute
 * label on its runtime class. A building appears under every type its skills carry.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{

	public class PassiveSkillTypeIndexer : IUserBuildingIndexer
	{
		private Dictionary<int, LinkedList<BuildingModel>> m_indexers = new Dictionary<int, LinkedList<BuildingModel>>();
		private LinkedList<BuildingModel> empty = new LinkedList<BuildingModel>();


		public LinkedList<BuildingModel> Get(PassiveSkillType type)
		{
			var tid = ( int )type;
			var rv = empty;
			m_indexers.TryGetValue(tid, out rv);
			// Unknown types get the shared empty list, which callers must not modify because every
			// such lookup returns it.
			return rv ?? empty;
		}

		public void Add(BuildingModel model)
		{
			foreach (var skill in model.def.passiveSkills)
			{
				var tid = ( int )skill.GetType().GetAttribute<SubClassAttribute>().label;

				LinkedList<BuildingModel> set = null;
				m_indexers.TryGetValue(tid, out set);
				if (set == null)
				{
					m_indexers[tid] = set = new LinkedList<BuildingModel>();
				}
				// Two skills with the same label add the building twice. Remove also runs once per
				// skill, so both entries are removed.
				set.AddLast(model);
			}
		}

		public void Remove(BuildingModel model)
		{
			foreach (var skill in model.def.passiveSkills)
			{
				var tid = ( int )skill.GetType().GetAttribute<SubClassAttribute>().label;
				LinkedList<BuildingModel> set = null;
				m_indexers.TryGetValue(tid, out set);
				set.Remove(model);
			}
		}

		public void Dispose()
		{
			m_indexers.Clear();
			m_indexers = null;
		}
	}
}

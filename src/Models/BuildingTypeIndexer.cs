/*
 * Keeps a linked list of added buildings for each building type id, so callers can fetch all
 * buildings of one or several types; Add and Remove keep the lists in step with placements.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
	public class BuildingTypeIndexer : IUserBuildingIndexer
	{
		private Dictionary<int, LinkedList<BuildingModel>> m_indexers = new Dictionary<int, LinkedList<BuildingModel>>();
		private LinkedList<BuildingModel> empty = new LinkedList<BuildingModel>();

		public LinkedList<BuildingModel> Get(BuildingTypeDef type)
		{
			var tid = type.id;
			var rv = empty;
			// TryGetValue overwrites rv with null when the id is missing, so a type that was never
			// added returns null rather than the empty list.
			m_indexers.TryGetValue(tid, out rv);
			return rv;
		}

		public IEnumerable<BuildingModel> Get(IEnumerable<BuildingTypeDef> types)
		{
			// Get returns null for types never added, and those nulls are dropped here before
			// SelectMany flattens the per-type lists.
			return types.Select(x => Get(x)).NotNull().SelectMany(x => x);
		}

		public void Add(BuildingModel model)
		{
			var tid = model.def.type.id;

			LinkedList<BuildingModel> set = null;
			m_indexers.TryGetValue(tid, out set);
			if (set == null)
			{
				m_indexers[tid] = set = new LinkedList<BuildingModel>();
			}
			set.AddLast(model);
		}

		public void Remove(BuildingModel model)
		{
			var tid = model.def.type.id;
			LinkedList<BuildingModel> set = null;
			m_indexers.TryGetValue(tid, out set);
			// Removing assumes a building of this type was added earlier, so that the list exists.
			set.Remove(model);
		}

		public void Dispose()
		{
			m_indexers.Clear();
			m_indexers = null;
		}
	}
}

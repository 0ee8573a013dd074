/*
 * Groups buildings by the field types under their cells, read from the current session user's area
 * map. A building over several field types is listed once under each of them.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
	public class PlaceFieldTypeBuildingIndexer : IUserBuildingIndexer
	{
		private Dictionary<int, List<BuildingModel>> m_indexers = new Dictionary<int, List<BuildingModel>>();

		public PlaceFieldTypeBuildingIndexer()
		{
		}

		public List<BuildingModel> Get(FieldTypeDef type)
		{
			if (m_indexers.ContainsKey(type.id))
				return m_indexers[type.id];
			// A type with no building ever added returns null, not an empty list.
			return null;

		}

		public void Add(BuildingModel model)
		{
			var areaField = AreaFieldTypeDef.GetArea(Session.current.user.area.def);

			// The set collapses repeats, so a building on four cells of one type is added once.
			var types = new HashSet<FieldTypeDef>();
			foreach (var type in model.GetArea().Select(x => areaField.GetFieldType(x.x.ToInt(), x.y.ToInt())))
			{
				types.Add(type);
			}

			foreach (var type in types)
			{
				List<BuildingModel> buildings = null;
				if (m_indexers.TryGetValue(type.id, out buildings) == false)
				{
					buildings = new List<BuildingModel>();
					m_indexers[type.id] = buildings;
				}
				buildings.Add(model);
			}
		}

		public void Remove(BuildingModel model)
		{
			// Removal recomputes the types from the area map, so the building must cover the same
			// cells under the same area as when it was added, or the lookup below can throw.
			var areaField = AreaFieldTypeDef.GetArea(Session.current.user.area.def);

			var types = new HashSet<FieldTypeDef>();
			foreach (var type in model.GetArea().Select(x => areaField.GetFieldType(x.x.ToInt(), x.y.ToInt())))
			{
				types.Add(type);
			}

			foreach (var type in types)
			{
				var buildings = m_indexers[type.id];
				buildings.Remove(model);
			}
		}

		public void Dispose()
		{
			m_indexers.Clear();
			m_indexers = null;
		}
	}
}

/*
 * Indexes items that belong to several buildings. Each item is added to the list of every building
 * id it names and is later removed from each of those lists. Get returns one building's list, cast
 * lazily to the requested type.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class BuildingsIndexer : Indexer<IBelongsToBuildings>
	{
		Dictionary<int, List<object>> m_dictionary = new Dictionary<int, List<object>>();

		protected virtual List<int> RetrieveIds(IBelongsToBuildings o)
		{
			// A null item yields no ids, so adding or removing it changes nothing.
			if (o == null)
			{
				return new List<int>();
			}

			List<int> result = new List<int>();
			
			foreach (var b in o.buildings)
			{
				result.Add(b.id);
			}
			
			return result;
		}

		public override void OnAddElement(IBelongsToBuildings o)
		{
			List<object> arr = null;
			List<int> buildingIds = RetrieveIds(o);

			// A building listed twice puts the item in its list twice. For example, buildings 3,
			// 3, 7 give list 3 two entries and list 7 one, and removal takes one entry per listed
			// id.
			foreach (var buildingId in buildingIds)
			{
				if (m_dictionary.TryGetValue(buildingId, out arr))
				{
					arr.Add(o);
				}
				else
				{
					arr = new List<object>();
					arr.Add(o);
					m_dictionary[buildingId] = arr;
				}
			}
		}

		public override void OnRemoveElement(IBelongsToBuildings o)
		{
			List<int> buildingIds = RetrieveIds(o);
			
			foreach (var buildingId in buildingIds)
			{
				List<object> arr = null;
				if (m_dictionary.TryGetValue(buildingId, out arr))
				{
					arr.Remove(o);
				}
				else
				{
					new KeyNotFoundException(string.Format("remove {0} not found", buildingId));
				}
			}
		}
		
		public IEnumerable<T> Get<T>(BuildingDef building) where T : IBelongsToBuildings
		{
			// A null building looks up id 0.
			return Get<T>(building != null ? building.id : 0);
		}

		public IEnumerable<T> Get<T>(int buildingId)
		{
			List<object> list = null;

			if (m_dictionary.TryGetValue(buildingId, out list))
			{
				foreach (var o in list)
				{
					yield return (T)o;
				}
			}
			else
			{
				yield break;
			}
		}
	}
}

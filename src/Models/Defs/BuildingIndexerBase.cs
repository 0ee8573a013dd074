/*
 * Groups elements into lists keyed by an int id that each subclass supplies through RetrieveId.
 * The Indexer hooks keep the lists current, and Get enumerates the list for one id.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public abstract class BuildingIndexerBase<T> : Indexer<T>
	{
		Dictionary<int, List<object>> m_dictionary = new Dictionary<int, List<object>>();

		protected abstract int RetrieveId(T o);

		public override void OnAddElement(T o)
		{
			List<object> arr = null;
			int buildingId = RetrieveId(o);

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

		public override void OnRemoveElement(T o)
		{
			int buildingId = RetrieveId(o);
			List<object> arr = null;
			if (m_dictionary.TryGetValue(buildingId, out arr))
			{
				// Removes only the first matching entry, and the list stays in the dictionary even
				// when it becomes empty.
				arr.Remove(o);
			}
			else
			{
				new KeyNotFoundException(string.Format("remove {0} not found", buildingId));
			}
		}

		public IEnumerable<T0> Get<T0>(int id)
		{
			List<object> list = null;

			if (m_dictionary.TryGetValue(id, out list))
			{
				foreach (var o in list)
				{
					// Each element is cast to T0 lazily during enumeration, so an entry of another
					// type throws InvalidCastException partway through.
					yield return (T0)o;
				}
			}
			else
			{
				yield break;
			}
		}
	}
}

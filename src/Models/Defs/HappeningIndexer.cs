/*
 * Groups IBelongsToHappening items by the id of their HappeningDef, treating a missing def as id
 * 0. The Indexer add and remove hooks keep these groups current.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class HappeningIndexer : Indexer<IBelongsToHappening>
	{
		private Dictionary<int, List<IBelongsToHappening>> m_dictionary = new Dictionary<int, List<IBelongsToHappening>>();

		private int RetrieveId(IBelongsToHappening o)
		{
			if (o.happeningDef == null)
			{
				return 0;
			}
			return o.happeningDef.id;
		}
	
		public override void OnAddElement(IBelongsToHappening o)
		{
			List<IBelongsToHappening> arr = null;
			int id = RetrieveId(o);

			if (m_dictionary.TryGetValue(id, out arr))
			{
				arr.Add(o);
			}
			else
			{
				arr = new List<IBelongsToHappening>();
				arr.Add(o);
				m_dictionary[id] = arr;
			}
		}
	
		public override void OnRemoveElement(IBelongsToHappening o)
		{
			int id = RetrieveId(o);
			List<IBelongsToHappening> arr = null;
			if (m_dictionary.TryGetValue(id, out arr))
			{
				// Removes only the first matching entry and leaves an emptied list in place.
				arr.Remove(o);
			}
			else
			{
				new KeyNotFoundException(string.Format("remove {0} not found", id));
			}
		}
		
		public IEnumerable<T> Get<T>(HappeningDef happening) where T: IBelongsToHappening
		{
			List<IBelongsToHappening> list = null;
			// A null happening searches id 0. Elements are cast to T as enumeration proceeds, so a
			// mismatched entry throws InvalidCastException at that point.
			int id = happening != null ? happening.id : 0;

			if (m_dictionary.TryGetValue(id, out list))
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

/*
 * Keeps ILevelable entries per tag in lists sorted ascending by GetTargetValue, so an experience
 * amount maps to its level entry and that entry's neighbours by binary search. ExperienceComparer
 * supplies the order, and Entry carries a bare experience value into BinarySearch. Every lookup
 * relies on insertions keeping that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models.Defs
{
	class ExperienceComparer : IComparer<ILevelable>
	{
		public int Compare(ILevelable x, ILevelable y)
		{
			return x.GetTargetValue().CompareTo(y.GetTargetValue());
		}
	}

	/// <summary>
	/// Search probe: the comparer reads only its experience, and GetValue returns 0.
	/// </summary>
	class Entry : ILevelable
	{
		public object tag {get; set;}
		public long experience {get; set;}
		
		long ILevelable.GetTargetValue()
		{
			return experience;
		}

		public int GetValue()
		{
			return 0;
		}
		
	}

	public class LevelIndexer : Indexer<ILevelable>
	{
		private Dictionary<object, List<ILevelable>> m_values = new Dictionary<object, List<ILevelable>>();
		private ExperienceComparer m_comparer = new ExperienceComparer();

		static Logger logger = new Logger("ingame.models.levelindexer");

		public override void OnAddElement(ILevelable o)
		{
			if (!m_values.ContainsKey(o.tag))
			{
				m_values[o.tag] = new List<ILevelable>();
			}
			int index = m_values[o.tag].BinarySearch(o, m_comparer);
			// When an equal entry is found, its index is complemented so the Insert below places
			// the new element at that position. On a miss, index already holds the complemented
			// insertion point.
			if (index >= 0) index = ~index;
			m_values[o.tag].Insert(~index, o);
		}

		public override void OnRemoveElement(ILevelable o)
		{
			m_values[o.tag].Remove(o);
		}

		public T Get<T>(long experience, object tag) where T : class, ILevelable
		{
			if (!m_values.ContainsKey(tag))
			{
				return null;
			}

			List<ILevelable> list = m_values[tag];
			int index;

			Entry entry = new Entry();
			entry.experience = experience;
			entry.tag = tag;
			// With targets 0, 100, 250 and experience 180, BinarySearch returns ~2, so index
			// becomes 2 and list[1] (100) is returned. Experience below every target returns the
			// first entry.
			index = list.BinarySearch(entry, m_comparer);

			if (index >= 0)
			{
				return m_values[tag][index] as T;
			}

			index = ~index;
			if (index > 0)
			{
				return m_values[tag][index - 1] as T;
			}

			return m_values[tag][index] as T;
		}

		public T GetNext<T>(int experience, object tag) where T : class, ILevelable
		{
			if (!m_values.ContainsKey(tag))
			{
				return null;
			}
			
			List<ILevelable> list = m_values[tag];
			
			int index;
			Entry entry = new Entry();
			entry.experience = experience;
			entry.tag = tag;
			// With targets 0, 100, 250, experience 180 gives insertion point 2 and returns 250. An
			// exact match returns the following entry, and null comes back past the last entry.
			index = list.BinarySearch(entry, m_comparer);

			if (index >= 0)
			{
				if (index < m_values[tag].Count - 1)
				{
					return m_values[tag][index + 1] as T;
				}
				return null;
			}

			index = ~index;

			if (index == m_values[tag].Count)
			{
				return null;
			}

			if (index < m_values[tag].Count)
			{
				return m_values[tag][index] as T;
			}

			return null;
		}

		public T GetNext<T>(T obj) where T : class, ILevelable
		{
			List<ILevelable> list = m_values[obj.tag];
			int index = list.BinarySearch(obj, m_comparer);
			
			// obj must be in its tag's list. The last entry has no successor, so the result is
			// null.
			if (index == list.Count - 1)
			{
				return null;
			}
			
			return  list[index + 1] as T;
		}

		public T GetPrev<T>(T obj) where T : class, ILevelable
		{
			List<ILevelable> list = m_values[obj.tag];
			
			int index = list.BinarySearch(obj, m_comparer);
			
			// At the first position, the entry itself is returned.
			if (index <= 0)
			{
				return list[index] as T;
			}

			return list[index - 1] as T;
		}

		public T GetLast<T>(object tag) where T : class, ILevelable
		{
			List<ILevelable> list = null;
			
			if (m_values.TryGetValue(tag, out list))
			{
				return list[list.Count - 1] as T;
			}

			return null;
		}

		public T GetFirst<T>(object tag) where T : class, ILevelable
		{
			List<ILevelable> list = null;
			
			if (m_values.TryGetValue(tag, out list))
			{
				return list[0] as T;
			}
			
			return null;
		}
	}
}

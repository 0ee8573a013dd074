/*
 * Tracks which of the 50x50 grid origins are still free for one fixed width-by-height shape. Each
 * origin is an Entry whose rectangle is handed to a PositionMultiMap, so the cells a building
 * occupies can be mapped to the entries stored under them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
	public class FreeAreaIndexer : IUserBuildingIndexer
	{
		private PositionMultiMap<Entry> m_map;
		private HashSet<Entry> m_free = new HashSet<Entry>();
		private HashSet<Entry> m_returnValue = new HashSet<Entry>();

		public FreeAreaIndexer(int width, int height)
		{
			m_map = new PositionMultiMap<Entry>(e => new RectArea(e.x, e.y, width, height));

			for (int x = 0; x < 50; ++x)
			{
				for (int y = 0; y < 50; ++y)
				{
					var entry = new Entry { x = x, y = y };
					m_map.Mark(entry);

					m_free.Add(entry);
				}
			}

		}

		public HashSet<Entry> free
		{
			get { return m_free; }
		}

		public void Dispose()
		{
			m_map = null;
			m_free.Clear();
			m_free = null;
		}

		public IEnumerable<Entry> Get(RectArea rect)
		{
			// The same set is cleared and returned on every call, so a caller that keeps a result
			// must copy it before calling Get again.
			m_returnValue.Clear();
			var rv = m_returnValue;
			for (int x = rect.x, ex = rect.x + rect.width; x < ex; ++x)
			{
				for (int y = rect.y, ey = rect.y + rect.height; y < ey; ++y)
				{
					var es = m_map.Get(new Vector2(x, y));
					foreach (var e in es)
					{
						if (!e.used)
						{
							rv.Add(e);
						}
					}
				}
			}
			return rv;
		}

		public void Add(BuildingModel building)
		{
			foreach (var position in building.GetAreaPositions())
			{
				var es = m_map.Get(position);
				foreach (var e in es)
				{
					// An entry's count rises once for each occupied cell it is found under. Only
					// the first rise marks it used and takes it out of the free set, so it frees
					// again only after every such cell is released.
					if (e.Acquire())
					{
						e.used = true;
						m_free.Remove(e);
					}
				}
			}
		}

		public void Remove(BuildingModel building)
		{
			foreach (var position in building.GetAreaPositions())
			{
				var es = m_map.Get(position);
				foreach (var e in es)
				{
					if (e.Release())
					{
						e.used = false;
						m_free.Add(e);
					}
				}
			}
		}

		public class Entry
		{
			public int x, y;
			int count;
			public bool used;

			public bool Acquire()
			{
				count++;
				return count == 1;
			}

			public bool Release()
			{
				count--;
				return count == 0;
			}
		}
	}
}

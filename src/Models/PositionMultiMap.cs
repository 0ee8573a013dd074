using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// A position map where a cell may hold several objects (effect areas overlap): Get gives the
	/// objects on a cell, GetByArea those on any cell of an area.
	/// </summary>
	public class PositionMultiMap<T> : PositionMapBase<T>
	{
		private static readonly List<T> s_empty = new List<T>();

		private Dictionary<long, List<T>> m_cells = new Dictionary<long, List<T>>();

		public PositionMultiMap(Func<T, IArea> retriever) : base(retriever)
		{
		}

		private static long Key(Vector2 pos)
		{
			return ((long)(int)pos.x << 32) ^ (uint)(int)pos.y;
		}

		public override void Mark(T obj)
		{
			foreach (var pos in retriever(obj))
			{
				List<T> list;
				var key = Key(pos);
				if (!m_cells.TryGetValue(key, out list))
				{
					list = new List<T>();
					m_cells[key] = list;
				}
				list.Add(obj);
			}
		}

		public override void Unmark(T obj)
		{
			foreach (var pos in retriever(obj))
			{
				List<T> list;
				var key = Key(pos);
				if (m_cells.TryGetValue(key, out list))
				{
					list.Remove(obj);
					if (list.Count == 0)
					{
						m_cells.Remove(key);
					}
				}
			}
		}

		/// <summary>
		/// The objects on the cell (an empty list when there is none; do not change it).
		/// </summary>
		public List<T> Get(Vector2 pos)
		{
			List<T> list;
			return m_cells.TryGetValue(Key(pos), out list) ? list : s_empty;
		}

		/// <summary>
		/// The objects on any of the cells, gathered into result (a new set when none is given).
		/// </summary>
		public HashSet<T> GetByArea(IEnumerable<Vector2> positions, HashSet<T> result = null)
		{
			result = result ?? new HashSet<T>();
			foreach (var pos in positions)
			{
				foreach (var obj in Get(pos))
				{
					result.Add(obj);
				}
			}
			return result;
		}

		public override IEnumerable<Vector2> GetPositions()
		{
			foreach (var key in m_cells.Keys)
			{
				yield return new Vector2((int)(key >> 32), (int)(uint)(key & 0xffffffff));
			}
		}
	}
}

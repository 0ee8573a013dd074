/*
 * Holds one FreeAreaIndexer for each footprint size from 1x1 to 4x4, sixteen in all. Every
 * building Add and Remove is forwarded to each of them, so free placement spots can be queried for
 * any of those shapes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
	public class CombinedFreeAreaIndexer : IUserBuildingIndexer
	{
		private Dictionary<string, FreeAreaIndexer> m_indexers = new Dictionary<string, FreeAreaIndexer>();

		public CombinedFreeAreaIndexer()
		{
			for (int width = 1; width <= 4; ++width)
			{
				for (int height = 1; height <= 4; ++height)
				{
					m_indexers[GetKey(width, height)] = new FreeAreaIndexer(width, height);
				}
			}
		}

		public void Dispose()
		{
			foreach (var indexer in m_indexers.Values)
			{
				indexer.Dispose();
			}
			m_indexers.Clear();
			m_indexers = null;
		}

		public IEnumerable<FreeAreaIndexer.Entry> Get(Vector2 shape, RectArea rect)
		{
			// Shape components are truncated to ints to build the key, so (2.7, 3) looks up "2x3".
			// A size outside 1..4 has no entry, and the dictionary indexer throws.
			var indexer = m_indexers[GetKey((int)shape.x, (int)shape.y)];
			var entries = indexer.Get(rect);
			return entries;
		}

		public HashSet<FreeAreaIndexer.Entry> Get(Vector2 shape)
		{
			return Get((int)shape.x, (int)shape.y);
		}

		public HashSet<FreeAreaIndexer.Entry> Get(int width, int height)
		{
			var indexer = m_indexers[GetKey(width, height)];
			// Returns the indexer's live free set, which later Add and Remove calls keep changing.
			return indexer.free;
		}

		public void Add(BuildingModel building)
		{
			foreach (var indexer in m_indexers.Values)
			{
				indexer.Add(building);
			}
		}

				public void Remove(BuildingModel building)
		{
			foreach (var indexer in m_indexers.Values)
			{
				indexer.Remove(building);
			}
		}

		private string GetKey(int width, int height)
		{
			return width + "x" + height;
		}
	}
}

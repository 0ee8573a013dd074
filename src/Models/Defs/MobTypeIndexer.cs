/*
 * Keeps MobDef ids grouped by mob type, updated as definitions are added or removed, so a lookup
 * by type is one dictionary read.
 */
namespace President.Models.Defs
{
	using UnityEngine;
	using System.Collections.Generic;

	public class MobTypeIndexer : Indexer<MobDef>
	{
		private Dictionary<MobType, List<int>> m_dic = new Dictionary<MobType, List<int>> ();

		public List<int> Get(MobType type)
		{
			List<int> result = null;
			m_dic.TryGetValue (type, out result);
			// A type with no entries yields a new empty list, never null.
			return result ?? new List<int>();
		}

		public override void OnAddElement (MobDef o)
		{
			List<int> alive;
			if (!m_dic.TryGetValue (o.type, out alive))
				alive = new List<int> ();

			alive.Add (o.id);
			m_dic [o.type] = alive;
		}

		public override void OnRemoveElement (MobDef o)
		{
			List<int> alive;
			if (m_dic.TryGetValue (o.type, out alive)) {
				alive.Remove (o.id);
			}
		}
	}
}

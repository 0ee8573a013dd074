/*
 * Indexes area field type definitions by the id of their area, so each area has at most one.
 * Adding another for the same area replaces it, and Get returns null when none exists.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class AreaFieldTypeIndexer: Indexer<AreaFieldTypeDef>
	{
		public AreaFieldTypeIndexer()
		{
		}
		public override void OnRemoveElement(AreaFieldTypeDef o)
		{
			this.m_elements.Remove(o.area.id);
		}
		public override void OnAddElement(AreaFieldTypeDef o)
		{
			this.m_elements[o.area.id] = o;
		}
		public AreaFieldTypeDef Get(AreaDef area)
		{
			if (this.m_elements.ContainsKey(area.id))
			{
				return this.m_elements[area.id];
			}
			return null;
		}
		private Dictionary<int, AreaFieldTypeDef> m_elements = new Dictionary<int, AreaFieldTypeDef>();
	}
}

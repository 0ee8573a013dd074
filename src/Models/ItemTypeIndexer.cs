/*
 * Groups items that pass the constructor's condition into one list per item type, without
 * duplicates.
 */
using System;
using System.Collections.Generic;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
	public class ItemTypeIndexer : IUserItemIndexer
	{
		private Func<ItemModel, bool> m_cond;
		private Dictionary<ItemDef.TYPE,  List<ItemModel>> m_index = new Dictionary<ItemDef.TYPE, List<ItemModel>>();

		public ItemTypeIndexer(Func<ItemModel, bool> cond)
		{
			m_cond = cond;
		}

		public List<ItemModel> this[ItemDef.TYPE type]
		{
			get
			{
				List<ItemModel> rv = null;
				// A missing type gets a new list that is stored, so the returned list is never
				// null and later Adds fill that same instance.
				if (m_index.TryGetValue(type, out rv) == false)
				{
					var list = new List<ItemModel>();
					m_index[type] = list;
					rv = list;
				}
				return rv;
			}
		}

		public void Add(ItemModel item)
		{
			if (m_cond(item))
			{
				List<ItemModel> rv = null;
				if (m_index.TryGetValue(item.item.type, out rv) == false)
				{
					rv = new List<ItemModel>();
					m_index[item.item.type] = rv;
				}
				if (rv.Contains(item) == false)
				{
					rv.Add(item);
				}
			}
		}

		public void Remove(ItemModel item)
		{
			// The condition is evaluated again here, so only items that still pass it are removed.
			// The && skips the type lookup otherwise.
			if (m_cond(item) && m_index[item.item.type].Contains(item))
			{
				m_index[item.item.type].Remove(item);
			}
		}

		public void Dispose()
		{
			m_index.Clear();
			m_index = null;
		}
	}
}

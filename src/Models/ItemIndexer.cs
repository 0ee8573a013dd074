/*
 * Keeps a list of the items that pass a filter given at construction. Add and Remove change the
 * list only when the filter accepts the item, and GetAll returns the live list itself, not a copy.
 */
using System;
using System.Collections.Generic;

namespace President.Models
{
	/**
	 * プレイヤの預かりアイテムを管理するクソインデクサ
	 */
	public class ItemIndexer: IUserItemIndexer
	{
		private Func<ItemModel, bool> m_cond;
		List<ItemModel> m_items = new List<ItemModel>();

		public ItemIndexer(Func<ItemModel, bool> cond)
		{
			m_cond = cond;
		}

		void IUserItemIndexer.Add(ItemModel item)
		{
			if (m_cond(item))
			{
				m_items.Add(item);
			}
		}

		void IUserItemIndexer.Remove(ItemModel item)
		{
			if (m_cond(item))
			{
				// List.Remove drops only the first equal entry, so an item that was added twice
				// stays in the list once.
				m_items.Remove(item);
			}
		}

		void IUserItemIndexer.Dispose()
		{}

		public List<ItemModel> GetAll()
		{
			return m_items;
		}
	}
}

/*
 * Storage screen that lists the user's items by delegating to an ItemListViewModel created with
 * this view as its parent.
 */
using System.Collections.Generic;
using President.Models;

namespace President.ViewModels
{
	public class StorageViewModel : BasicViewModel
	{
		private ItemListViewModel m_itemView;

		public StorageViewModel (UserModel user)
		{
			m_itemView = new ItemListViewModel(this, user);
		}

		public IEnumerable<ItemViewModel> items
		{
			get
			{
				return m_itemView.m_items;
			}
		}
	}

}

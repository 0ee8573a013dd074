using System.Collections.Generic;
using System.Linq;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// A page of the picture book. The panel calls AdvertiseNewItem about once a second; each
	/// call puts the next entry with an unopened reward forward (advertisedItem), in turn.
	/// </summary>
	public class PictureBookViewModel : ViewModel
	{
		private readonly PictureBookItemListModel m_page;
		private int m_advertisedIndex = -1;

		public PictureBookViewModel(PictureBookItemListModel page)
		{
			m_page = page;
		}

		public List<PictureBookItemModel> items
		{
			get { return m_page != null ? m_page.items : new List<PictureBookItemModel>(); }
		}

		/// <summary>
		/// The entry put forward now, or null when no entry has an unopened reward.
		/// </summary>
		public PictureBookItemModel advertisedItem
		{
			get
			{
				var list = items;
				return m_advertisedIndex >= 0 && m_advertisedIndex < list.Count ? list[m_advertisedIndex] : null;
			}
		}

		public void AdvertiseNewItem()
		{
			var list = items;
			int next = -1;
			for (int i = 1; i <= list.Count; i++)
			{
				int index = (m_advertisedIndex + i) % list.Count;
				if (index >= 0 && list[index].hasUnopenedReward)
				{
					next = index;
					break;
				}
			}
			if (next != m_advertisedIndex)
			{
				m_advertisedIndex = next;
				SetDirty();
			}
		}
	}
}

using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// One item stack shown in a list: the item's name, icon and count.
	/// </summary>
	public class ItemModelViewModel : ViewModel
	{
		private readonly ItemModel m_item;

		public ItemModelViewModel(ItemModel item)
		{
			m_item = item;
		}

		public ItemModel model { get { return m_item; } }

		public string name { get { return m_item.item.name; } }

		public SpriteRepresentation icon { get { return m_item.item.icon; } }

		public int count { get { return m_item.count; } }

		public string countText { get { return "x" + m_item.count; } }
	}
}

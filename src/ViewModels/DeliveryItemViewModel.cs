using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// One item a delivery order asks for: the item, how many are wanted and how many the user
	/// has (enough tells whether the user has them all).
	/// </summary>
	public class DeliveryItemViewModel : ViewModel
	{
		private readonly DeliveryItemModel m_model;
		private readonly UserModel m_user;

		public DeliveryItemViewModel(DeliveryItemModel model, UserModel user)
		{
			m_model = model;
			m_user = user;
		}

		public ItemDef item { get { return m_model.item; } }

		public string name { get { return m_model.item.name; } }

		public SpriteRepresentation icon { get { return m_model.item.icon; } }

		public int count { get { return m_model.count; } }

		public int owned { get { return m_user.items.GetCount(m_model.item); } }

		public bool enough { get { return owned >= m_model.count; } }

		public string countText { get { return owned + "/" + m_model.count; } }
	}
}

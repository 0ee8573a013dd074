using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// An attacker item in the attacker selector: which attacker, how many the user has, and
	/// whether it is the one chosen. OnSelect chooses it (and no other).
	/// </summary>
	public class AttackerItemViewModel : ViewModel
	{
		private AttackerSelectorViewModel m_selector;

		public Command OnSelect;

		public AttackerItemViewModel(ItemModel item, AttackerSelectorViewModel selector)
		{
			m_selector = selector;
			SetParent(selector);
			def = new Def<ItemDef>.Ref<SpecialistItemDef>(item.item.id);
			count = item.count;
			OnSelect = () =>
			{
				m_selector.UnselectAllItem();
				SetSelectState(true);
				m_selector.UpdateLastSelectedAttacker(def);
				m_selector.SetDirty();
			};
		}

		public Def<ItemDef>.Ref<SpecialistItemDef> def { get; private set; }

		public int count { get; set; }

		public bool isSelect { get; private set; }

		public SpriteRepresentation icon { get { return def.Value.icon; } }

		public void SetSelectState(bool select)
		{
			isSelect = select;
			SetDirty();
		}
	}
}

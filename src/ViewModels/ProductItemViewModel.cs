using System.Collections.Generic;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// A product of a building in the pie menu: the item made, how long it takes, and the items
	/// it needs (shown in the menu's description while the button is held).
	/// </summary>
	public class ProductItemViewModel : ViewModel
	{
		private readonly BuildingProductItemDef m_def;

		public ProductItemViewModel(BuildingProductItemDef def)
		{
			m_def = def;
		}

		public BuildingProductItemDef def { get { return m_def; } }

		public string name { get { return m_def.item.name; } }

		public SpriteRepresentation icon { get { return m_def.item.icon; } }

		public IList<NeedItemModel> needItems
		{
			get { return (IList<NeedItemModel>)m_def.needItems ?? new List<NeedItemModel>(); }
		}

		public string productionTime
		{
			get { return TimeFormatter.FormatTimeSpanForBuildingCategoryInfo(m_def.time); }
		}
	}
}

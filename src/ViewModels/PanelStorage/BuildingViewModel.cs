using System;
using President.Models;

namespace President.ViewModels.PanelStorage
{
	/// <summary>
	/// A stored building in the storage panel: the building at its level, how many are stored
	/// and what selling them brings. A building the user may not place now cannot be taken out.
	/// </summary>
	public class BuildingViewModel : ContentViewModel
	{
		private StorageBuildingModel m_model;

		public BuildingViewModel(PanelStorageViewModel parent, StorageBuildingModel model) : base(parent)
		{
			m_model = model;
		}

		public StorageBuildingModel model { get { return m_model; } }

		public override string name { get { return m_model.def.building.name; } }
		public override SpriteRepresentation image { get { return m_model.def.building.icon; } }
		public override string description { get { return string.Empty; } }
		public override int num { get { return m_model.count; } }
		public override bool hasInfo { get { return true; } }
		public override bool isNew { get { return System.Linq.Enumerable.Contains(App.Main.Instance.playerPrefsModel.newStorageItems, m_model.def.id); } }
		public override string level { get { return "Lv." + m_model.GetLevel(); } }
		public override int sellPrice { get { return m_model.GetCoin() * sellCount; } }

		public override bool takeable
		{
			get { return Session.current.user.area.Takable(m_model.def); }
		}

		public bool isSR { get { return m_model.def.building.activeSkill != null; } }

		public DateTime updateAt { get { return m_model.updatedAt; } }
	}
}

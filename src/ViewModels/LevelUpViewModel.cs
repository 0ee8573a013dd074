using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// Levelling a building up: the building at its level and the next one, the price, and the
	/// skill descriptions, which the panel switches through in turn (UpdateSkillDesc).
	/// </summary>
	public class LevelUpViewModel : ViewModel
	{
		private BuildingModel m_building;
		private UserModel m_user;
		private int m_skillDescIndex;

		public event Command OnClickUpgrade;
		public event Command OnClickInfo;
		public event Command OnClose;

		public LevelUpViewModel(BuildingModel building, UserModel user)
		{
			m_building = building;
			m_user = user;
		}

		public BuildingModel building { get { return m_building; } }

		public BuildingParameterDef current { get { return m_building.buildingParam; } }

		public BuildingParameterDef next { get { return m_building.buildingParam.GetNext(); } }

		public string name { get { return m_building.def.name; } }

		public PriceModel price { get { return next != null ? next.levelUpPrice : PriceModel.Empty; } }

		public bool isPayable { get { return (bool)m_user.IsPayable(price); } }

		/// <summary>
		/// Which skill description is shown now.
		/// </summary>
		public int skillDescIndex { get { return m_skillDescIndex; } }

		/// <summary>
		/// Shows the next skill description.
		/// </summary>
		public void UpdateSkillDesc()
		{
			m_skillDescIndex++;
			SetDirty();
		}
	}
}

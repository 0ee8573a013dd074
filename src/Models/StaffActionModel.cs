/*
 * Pairs a staff action type with a building reference, both exposed read-only. The parameterless
 * constructor leaves both at their defaults, while the other constructor sets them directly.
 */
namespace President.Models
{
	public class StaffActionModel
	{
		[SerializableField("userStaffActionType")]
		private StaffActionType m_type;

		[SerializableField("userBuildingRankHash")]
		private CollectionManager<BuildingModel>.Ref m_building;

		public StaffActionType type { get { return m_type; } }
		public CollectionManager<BuildingModel>.Ref building { get { return m_building; } }

		public StaffActionModel() { }

		public StaffActionModel(StaffActionType type, CollectionManager<BuildingModel>.Ref building) { m_type = type; m_building = building; }
	}
}

using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// Buildings of one kind and level the player has in stock for a battle area.
	/// </summary>
	public class StockStoreModel
	{
		[SerializableField("buildingId")]
		protected Def<BuildingDef>.Ref m_building;
		[SerializableField("level")]
		protected int m_level;
		[SerializableField("quantity")]
		protected int m_quantity;

		public BuildingDef buildingDef
		{
			get { return m_building.Value; }
		}

		public int level
		{
			get { return m_level; }
		}

		public int quantity
		{
			get { return m_quantity; }
		}
	}
}

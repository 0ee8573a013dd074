using President.Models.Defs;

namespace President.Models.Apis
{
	/// <summary>
	/// A building the player has placed in another area, as a deck candidate: its hash and its
	/// kind and level.
	/// </summary>
	public class FieldBuildingModel
	{
		[SerializableField("hash")]
		protected string m_hash;
		[SerializableField("buildingId")]
		protected Def<BuildingDef>.Ref m_building;
		[SerializableField("level")]
		protected XorInt m_level;

		public string hash
		{
			get { return m_hash; }
		}

		public BuildingParameterDef param
		{
			get { return BuildingParameterDef.Get(m_building.Value, m_level); }
		}
	}
}

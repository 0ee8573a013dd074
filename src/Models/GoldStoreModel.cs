using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// One offer of the store's gold menu, with the text shown while it is locked and its
	/// description (such as the time it is offered).
	/// </summary>
	public class GoldStoreModel
	{
		[SerializableField("storeBuildingId")]
		protected Def<StoreBuildingDef>.Ref m_store;
		[Optional]
		[SerializableField("openConditionText")]
		protected string m_openConditionText;
		[Optional]
		[SerializableField("description")]
		protected string m_description;

		public StoreBuildingDef storeDef
		{
			get { return m_store.Value; }
		}

		public string openConditionText
		{
			get { return m_openConditionText; }
		}

		public string description
		{
			get { return m_description; }
		}
	}
}

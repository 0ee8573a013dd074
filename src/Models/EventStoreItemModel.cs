using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// One item an event sells: how many are left to buy and the text shown when none are.
	/// </summary>
	public class EventStoreItemModel
	{
		[SerializableField("storeBuildingId")]
		protected Def<StoreBuildingDef>.Ref m_store;
		[SerializableField("quantity")]
		protected int m_quantity;
		[Optional]
		[SerializableField("openConditionText")]
		protected string m_openConditionText;

		public StoreBuildingDef storeDef
		{
			get { return m_store.Value; }
		}

		public int quantity
		{
			get { return m_quantity; }
		}

		public string openConditionText
		{
			get { return m_openConditionText; }
		}
	}
}

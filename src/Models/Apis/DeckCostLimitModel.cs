using System.Collections.Generic;

namespace President.Models.Apis
{
	/// <summary>
	/// The player's deck cost limit and the buildings outside this area that may go into a deck:
	/// those stored in other areas and those placed there.
	/// </summary>
	public class DeckCostLimitModel
	{
		[SerializableField("deckCostLimit")]
		protected int m_deckCostLimit;
		[SerializableField("otherAreaBuildings")]
		protected StorageBuildings m_otherAreaBuildings;
		[SerializableField("stockBuildings")]
		protected List<FieldBuildingModel> m_stockBuildings;

		public int deckCostLimit
		{
			get { return m_deckCostLimit; }
		}

		public StorageBuildings otherAreaBuildings
		{
			get { return m_otherAreaBuildings; }
		}

		public List<FieldBuildingModel> stockBuildings
		{
			get { return m_stockBuildings; }
		}
	}
}

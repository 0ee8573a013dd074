using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// What the store's gold menu offers.
	/// </summary>
	[EntryPoint("/store/gold")]
	public class GoldStoreItems : Api<List<GoldStoreModel>>
	{
		[PostParam("menuId")]
		protected int m_menuId;

		public GoldStoreItems(int menuId)
		{
			m_menuId = menuId;
		}
	}

	/// <summary>
	/// The buildings the player can place from stock in a battle area.
	/// </summary>
	[EntryPoint("/store/stock")]
	public class StockStoreItems : Api<List<StockStoreModel>>
	{
		[PostParam("multiAreaId")]
		protected int m_multiAreaId;

		public StockStoreItems(int multiAreaId)
		{
			m_multiAreaId = multiAreaId;
		}
	}

	/// <summary>
	/// What the store's event menu offers.
	/// </summary>
	[EntryPoint("/store/event")]
	public class EventStoreItems : Api<List<EventStoreModel>>
	{
		[PostParam("menuId")]
		protected int m_menuId;

		public EventStoreItems(int menuId)
		{
			m_menuId = menuId;
		}
	}
}

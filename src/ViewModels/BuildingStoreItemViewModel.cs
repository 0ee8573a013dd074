using System.Linq;
using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// A building in the shop. It is limited once the user has as many as the level allows, and
	/// shows how much the user's discounts take off each part of its price (lessConsumeAmount1
	/// to 4: coin, gold, battle points, items).
	/// </summary>
	public class BuildingStoreItemViewModel : StoreItemViewModel
	{
		protected IBuildingStoreItem m_building;

		public BuildingStoreItemViewModel(UserModel user, IBuildingStoreItem item, Features features)
			: base(user, item, features)
		{
			m_building = item;
		}

		public BuildingDef building { get { return m_building.building; } }

		public override bool IsLimitedByBuyableCountAndLevel
		{
			get { return m_user.HasBuyableLimit(m_building.building, Session.current, null) && m_user.GetBuyableNum(m_building.building, Session.current, null) <= 0; }
		}

		private PriceModel finalPrice { get { return m_user.GetFinalPrice(price); } }

		public long lessConsumeAmount1 { get { return (long)price.coin - (long)finalPrice.coin; } }

		public long lessConsumeAmount2 { get { return (int)price.gold - (int)finalPrice.gold; } }

		public long lessConsumeAmount3 { get { return (long)price.point - (long)finalPrice.point; } }

		public long lessConsumeAmount4
		{
			get { return price.items.Sum(x => (long)x.count) - finalPrice.items.Sum(x => (long)x.count); }
		}
	}
}

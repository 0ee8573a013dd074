/*
 * Promotion start that also charges gold. It stores the price's gold and overrides gold, so the
 * inherited spendingPrice includes it when PrepareImpl pays.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_createPromoteWithGold)]
	public class StartPromotionBuildingWithGoldAction : StartPromotionBuildingAction {
		#region ShijimiTrace('s)
		public StartPromotionBuildingWithGoldAction():base(){}

		public StartPromotionBuildingWithGoldAction(UserModel user, PriceModel price, PromotionContext context)
			: base(user, price, context)
		{
			// The int cast drops any fractional part of price.gold.
			m_gold = (int)price.gold;
		}

		[SerializableField("gold", "アイテムの代わりに消費するゴールド")]
		protected int m_gold;

		protected override int gold { get { return m_gold; } }
		#endregion
	}
}

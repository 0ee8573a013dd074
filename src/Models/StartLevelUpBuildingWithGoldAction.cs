/*
 * Level-up start that also charges gold in place of items. It stores the price's gold as an int
 * and exposes it through the gold override, so the inherited spendingPrice includes it.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_createLevelUpWithGold)]
	public class StartLevelUpBuildingWithGoldAction : StartLevelUpBuildingAction {
		#region ShijimiTrace('s)
		public StartLevelUpBuildingWithGoldAction():base(){}

		public StartLevelUpBuildingWithGoldAction
		(
			UserModel user,
			PriceModel price,
			BuildingModel building,
			BuildingParameterDef nextDef
		)
			: base(user, price, building, nextDef )
		{
			// Any fractional part of price.gold is dropped by the int cast.
			m_gold = (int)price.gold;
		}

		[SerializableField("gold", "アイテムの代わりに消費するゴールド")]
		protected int m_gold;

		/// <summary>
		/// This feeds the base spendingPrice, which PrepareImpl pays.
		/// </summary>
		protected override int gold { get { return m_gold; } }
		#endregion
	}
}

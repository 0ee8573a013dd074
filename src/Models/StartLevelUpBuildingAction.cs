/*
 * Server action that starts a building's level-up. The constructor snapshots the cost: coin and
 * point come from the next parameter def's levelUpPrice and items come from the given price. It
 * also records the coins collectable just before the rank-up. spendingPrice combines these with
 * gold, which is zero here and overridden by the gold subclass. PrepareImpl pays spendingPrice
 * when the user is manageable. ExecuteImpl starts the level-up inside the buildings' Modify scope.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 建物の昇格開始サーバーアクション
	/// </summary>
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_createLevelUp)]
	public class StartLevelUpBuildingAction : BuildingAction {
		#region ShijimiTrace('s)
		public StartLevelUpBuildingAction():base(){}

		public StartLevelUpBuildingAction
		(
			UserModel user,
			PriceModel price,
			BuildingModel building,
			BuildingParameterDef nextDef
		)
			: base(building)
		{
			// Coin and point come from nextDef, not from the price argument; the price supplies
			// only the items.
			m_coin = (long)nextDef.levelUpPrice.coin;
			m_point = (long)nextDef.levelUpPrice.point;
			// ToList makes a separate copy, so later changes to price.items do not alter what is
			// charged.
			m_items = price.items.ToList();
			m_collectedCoin = building.GetCollectableCoins(user);
		}

		[SerializableField("coin", "実際に昇格に使用したコイン")]
		protected long m_coin;
		[SerializableField("point", "実際に昇格に使用したバトルポイント")]
		protected long m_point;
		[SerializableField("collectedCoin", "ランクアップ直前に回収したコイン数")]
		protected int m_collectedCoin;
		[SerializableField("items", "実際に昇格に使用したアイテム")]
		protected List<ItemModel> m_items = new List<ItemModel>();


		public long coin { get { return m_coin; } }
		public long point { get { return m_point; } }
		/// <summary>
		/// The base class charges no gold; StartLevelUpBuildingWithGoldAction overrides this.
		/// </summary>
		protected virtual int gold { get { return 0; } }
		public int collectedCoin { get { return m_collectedCoin; } }
		public PriceModel spendingPrice {
			get {
				// Example: m_coin 1000, gold 0, m_point 0 and two items give PriceModel(1000, 0,
				// 0, items).
				return new PriceModel(m_coin, gold, m_point, m_items);
			}
		}
		#endregion

		#region SocketAction's methods
		/// <summary>お金と資材の消費</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool PrepareImpl(UserModel user) {
			
			// Returns true without calling the base PrepareImpl.
			if (IsManageable (user)) {
				user.Pay (spendingPrice);
			}
			return true;
		}

		/// <summary>建物の昇格を開始する</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool ExecuteImpl(UserModel user) {
			var target = GetValue(user.buildings);
			// LevelUpStart runs inside the Modify scope, which is disposed right after.
			using (user.buildings.Modify(target, true)) {
				// 昇格を開始する。
				target.LevelUpStart(user);
			}
			// 成功
			return true;
		}
		#endregion
	}

}

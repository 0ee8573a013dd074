/*
 * Finishes a promotion at once for gold. The constructor keeps only the price's gold, truncated to
 * int. PrepareImpl charges that gold when the user is manageable, then calls the base. ExecuteImpl
 * follows the same steps as FinishPromotionBuildingAction: it completes the promotion, updates
 * missions, marks the session dirty, runs S100-gated lottery events and notifies trackers with the
 * consumed materials. FinishImpl reports the new parameter to session events. Unlike the other
 * finish actions, it is marked MultiPlayAction(true).
 */
using President.Models.Defs;

namespace President.Models
{
	[MultiPlayAction(true),
	PresidentAction(ActionType.Building_completePromoteWithGold)]
	public class FinishPromotionBuildingNowAction : BuildingAction
	{
		#region ShijimiTrace('s)
		public FinishPromotionBuildingNowAction () {}

		public FinishPromotionBuildingNowAction(BuildingModel building, PriceModel price) : base(building)
		{
			// The (int) cast drops any fractional part of price.gold; the price's coin, point and
			// items are not kept.
			m_gold = (int)price.gold;
		}

		[SerializableField("gold")]
		protected int m_gold;

		protected PriceModel price
		{
			get{
				// Only gold is charged; the other amounts are zero.
				return new PriceModel(0, m_gold, 0);
			}
		}
		#endregion

		#region SocketAction's methods
		/// <summary>売買データ</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="context">User Model.</param>
		public override bool PrepareImpl(UserModel context)
		{
			if(IsManageable(context))
			{
				context.Pay(price);
			}
			return base.PrepareImpl(context);
		}

		#pragma warning disable 665
		public override bool ExecuteImpl(UserModel user) {
			var target = GetValue(user.buildings);
			// Completion returns the consumed material buildings, which are later given to the
			// trackers.
			var materials = user.buildings.PromotionComplete(user, target);

			if(user.missions != null)
			{
				user.missions.PromoteBuilding(target.def);
			}

			currentSession.SetDirty();

			// Versions not compatible with S100 get lottery events from PromoteCompleteNow after
			// this action has run.
			if (VersionContext.IsCompatibleWith(VersionContext.S100)) {
				if(IsManageable(user))
				{
					// 特別招待状イベント確率取得
					foreach(var pAction in Session.current.LotteryEventPanel().NotNull())
					{
						user.Execute(pAction);
					}
				}
			}

			ManipulateDeck(() => {
				foreach(var tracker in currentSession.trackers) {
					tracker.Promote(target, materials);
				}
			});

			return true;
		}

		/// <summary>昇格データの射影</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool FinishImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			if (user.session.events != null)
				user.session.events.PromoteBuilding(building.buildingParam);
			return base.FinishImpl(user);
		}
		#endregion
	}
}

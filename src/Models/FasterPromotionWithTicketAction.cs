/*
 * Shortens a building's running promotion by spending ticket items. Each ticket's def value (a
 * TimeSpan) is multiplied by its count and summed. PrepareImpl charges the tickets. ExecuteImpl
 * subtracts the total from the remaining time. If nothing is left, it completes the promotion,
 * runs lottery event actions and notifies trackers; otherwise it only shortens the promotion
 * through FasterPromotion. The start time, moved back by the total, is kept in fastedStartedAt.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_fasterPromoteWithTicket)]
	public class FasterPromotionWithTicketAction : BuildingAction
	{
		#region ShijimiTrace('s)
		public FasterPromotionWithTicketAction () {}

		public FasterPromotionWithTicketAction(BuildingModel building, PriceModel price) : base(building)
		{
			// Only the item list is taken from the price, so any coin, gold or point in it is
			// never charged by this action.
			m_items = price.items;
		}

		[SerializableField("fastedStartedAt")]
		protected DateTime fastedStartedAt;
		[SerializableField("items", "使用したチケット")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		protected PriceModel price
		{
			get{
				// Rebuilt on each read with zero for the three amounts, so the charge is exactly
				// the tickets in m_items.
				return new PriceModel(0, 0, 0, m_items);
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
				// Tickets are paid only when the user is manageable; the base result is returned
				// either way.
				context.Pay(price);
			}
			return base.PrepareImpl(context);
		}

		#pragma warning disable 665
		public override bool ExecuteImpl(UserModel user)
		{
			var model = GetValue(user.buildings);
			var remainingTime = model.promotion.GetRemainingTime(model);

			var finishedTime = TimeSpan.Zero;
			foreach (var item in m_items) {
				var def = item.Item as TicketItemDef;
				var time = def.value;
				// Example: two tickets of a def worth 30 minutes add 60 minutes to finishedTime.
				finishedTime = finishedTime.Add (TimeSpan.FromTicks(time.Ticks * item.Count));
			}

			// Read before the promotion is completed or shortened below, so fastedStartedAt is
			// based on the start time as it was before this action.
			var startedAt = model.promotion.startedAt;

			remainingTime = remainingTime.Subtract (finishedTime);

			var levelUpped = false;
			List<BuildingModel> materials = null;
			// Example: 45 minutes remaining minus 60 minutes of tickets gives -15 minutes, which
			// is at most zero, so the promotion completes; exactly zero also completes.
			if (remainingTime <= TimeSpan.Zero) {
				materials = user.buildings.PromotionComplete(user, model);
				levelUpped = true;
			} else {
				user.buildings.FasterPromotion (user, model, finishedTime);
			}
				
			currentSession.SetDirty();


			if (levelUpped) 
			{
				if(IsManageable(user))
				{
					// 特別招待状イベント確率取得
					// 抽選⇒データ更新⇒UI更新
					foreach(var pAction in Session.current.LotteryEventPanel().NotNull())
					{
						user.Execute(pAction);
					}
				}

				// This only runs after completion, so materials here is the list returned by
				// PromotionComplete.
				ManipulateDeck(() => {
					foreach(var tracker in currentSession.trackers) {
						tracker.Promote(model, materials);
					}
				});
			}
				
			// 昇格開始時間を変える
			fastedStartedAt = startedAt.Subtract(finishedTime);
			return true;
		}

		/// <summary>昇格データの射影</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool FinishImpl(UserModel user)
		{
			return base.FinishImpl(user);
		}
		#endregion
	}
}

/*
 * Shortens a building's running promotion by spending time-reduction tickets. The ticket list
 * taken from the price is the only state kept, and it is serialized with the action. Preparation
 * charges the tickets when the user is manageable. Execution totals the ticket durations and
 * either completes the promotion at once or shortens it. On completion it also runs lottery panel
 * actions and notifies trackers, and finishing reports the promotion to session events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// チケットによる工期短縮
	/// </summary>
	[PresidentActionAttribute(ActionType.Building_fasterLevelUpWithTicket)]
	[MultiPlayActionAttribute(false)]
	public class FasterLevelUpBuildingWithTicketAction : BuildingAction
	{
		[SerializableField("fastedStartedAt")]
		protected DateTime fastedStartedAt;

		[SerializableField("items", desc: "使用したチケット")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public FasterLevelUpBuildingWithTicketAction()
		{
		}

		public FasterLevelUpBuildingWithTicketAction(BuildingModel building, PriceModel price)
			: base(building)
		{
			m_items = price.items;
		}

		/// <summary>
		/// Rebuilds a price that has zero in its three numeric amounts and holds only the stored
		/// tickets, so Pay charges just the tickets.
		/// </summary>
		protected PriceModel price { get { return new PriceModel(0, 0, 0, m_items); } }

		public override bool PrepareImpl(UserModel context)
		{
			if (IsManageable(context))
			{
				context.Pay(price);
			}

			return base.PrepareImpl(context);
		}

		public override bool ExecuteImpl(UserModel user)
		{
			BuildingModel building = GetValue(user.buildings);
			TimeSpan rTime = building.promotion.GetRemainingTime(building);
			var updatedPromo = TimeSpan.Zero;
			var startedAt = building.promotion.startedAt;
			var isCompletedNow = false;

			foreach (var item in m_items)
			{
				var ticket = item.Item as Models.Defs.TicketItemDef;
				var tickedTime = ticket.value;

				// Each stack counts once per item: a one-hour ticket with Count 3 removes three
				// hours.
				var totalTime = TimeSpan.FromTicks(tickedTime.Ticks * item.Count);
				updatedPromo = updatedPromo.Add(totalTime);
			}

			rTime = rTime.Subtract(updatedPromo);
			// A reduction that reaches or passes the remaining time completes the promotion now,
			// inside a Modify scope. Otherwise the total reduction is handed to
			// FasterPromotionComplete.
			if (rTime <= TimeSpan.Zero)
			{
				using (user.buildings.Modify(building, true, BuildingModel.EventType.NONE))
					building.PromotionComplete(user, 0);
				isCompletedNow = true;
			}
			else
			{
				building.FasterPromotionComplete(user, updatedPromo);
			}

			currentSession.SetDirty();
			// The lottery panel actions run only on immediate completion and only when the user is
			// manageable. Trackers hear of the promotion only on immediate completion.
			if (isCompletedNow)
			{
				if (IsManageable(user))
				{
					var eventCreater = Session.current.LotteryEventPanel();
					foreach (var action in eventCreater.NotNull())
					{
						UserActionExecutions.Execute(user, action);
					}
				}

				this.ManipulateDeck(() =>
				{
					foreach (var t in currentSession.trackers)
					{
						t.Promote(building, Enumerable.Empty<BuildingModel>());
					}
				});
			}

			// Uses the start time read before any change, moved earlier by the total reduction.
			this.fastedStartedAt = startedAt.Subtract(updatedPromo);
			return true;
		}

		public override bool FinishImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			if (user.session.events != null)
			{
				user.session.events.PromoteBuilding(building.buildingParam);
			}


			return base.FinishImpl(user);
		}
	}
}

/*
 * Spends ticket items to shorten or finish a building's construction. Prepare only charges the
 * tickets when the user may manage the building. Execute sums the ticket time. If that covers the
 * remaining build time it completes the building; otherwise it calls FasterComplete with the
 * total. On completion under S100 compatibility, Execute also runs each lottery event panel action
 * for a manageable user. FinishImpl then records the completion in the session events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Building_fasterCompleteWithTicket)]
	public class FasterBuildingCompleteWithTicketAction : BuildingAction{	
		/// <summary>
		/// Rebuilt from m_items on each read, with every non-ticket amount set to zero.
		/// </summary>
		protected PriceModel price{
			get{
				return new PriceModel(0L, 0, 0L, m_items);
			}
		}
		
		[SerializableField("fastedStartedAt")]
		protected DateTime fastedStartedAt; // 完成するために必要な時間分はやめた時刻よりも前の scheduleStartedAt に対して時刻が設定される

		protected DateTime collectedAt;
		
		[SerializableField("items","使用したチケット")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public FasterBuildingCompleteWithTicketAction() {}
		public FasterBuildingCompleteWithTicketAction(BuildingModel building, PriceModel price) : base(building) {

			m_items = price.items;
		}
		
		public override bool PrepareImpl(UserModel context){
			
			if(IsManageable(context))
			{
				context.Pay(price);
			}

			return base.PrepareImpl(context);
		}
		
		public override bool ExecuteImpl(UserModel user){
			BuildingModel building = GetValue(user.buildings);

			var buildRemainingGapTime = building.buildingTimeRemainings;
			var tsGap = TimeSpan.Zero;

			// Captured before Complete or FasterComplete runs, and used at the end to work out
			// fastedStartedAt.
			var scheduleStartedOnDateTime = building.buildStartedAt;
			bool isBuilded = false;

			// Each ticket adds its time value times its count; for example, two 1-hour tickets
			// give 2 hours.
			foreach( var item in m_items ){
				var def = item.Item as TicketItemDef;

				var t = def.value;
				var t_t = TimeSpan.FromTicks( t.Ticks * item.Count );

				tsGap = tsGap.Add( t_t );
			}

			buildRemainingGapTime = buildRemainingGapTime.Subtract( tsGap );
			// Example: 90 minutes left and 2 hours of tickets leaves -30 minutes, so the building
			// completes outright.
			if( buildRemainingGapTime <= TimeSpan.Zero ){
				user.buildings.Complete( user, building);
				isBuilded = true;
			}
			else{
				user.buildings.FasterComplete( user, building, tsGap );
			}
			
			currentSession.SetDirty();

			if( VersionContext.IsCompatibleWith(VersionContext.S100) )
			{
				// The lottery actions run only when construction actually finished in this
				// execution.
				if(isBuilded)
				{
					// 購入ガチャのフラグが立っている場合、GA記録と抽選を行う
					if( IsManageable(user) )
					{
						var eventpanel = Session.current.LotteryEventPanel();
						foreach( var x in eventpanel.NotNull() )
						{
							user.Execute(x);				
						}
					}
				}
			}
			
			// Example: a build started at 08:00 with 2 hours of tickets gives 06:00.
			fastedStartedAt = scheduleStartedOnDateTime.Subtract( tsGap );

			return true;
		}
		
		public override bool FinishImpl(UserModel user){
			BuildingModel building = GetValue(user.buildings);

			// YieldエリアイベントのLogを保存するステップ
			if( user.session.events != null )
			{
				user.session.events.CompleteBuilding( building.def );
			}
			
			return base.FinishImpl(user);
		}
	}
	
	internal static class FasterBuildingCompleteWithTicketActionExtensions{
		public static FasterBuildingCompleteWithTicketAction FasterComplete(this IHasUserExecutor user, BuildingModel model, PriceModel price, Features features = null){
			var action = new FasterBuildingCompleteWithTicketAction(model, price);
			// Returns the action itself, not the value Execute returns.
			user.Execute(action);
			return action;
		}
	}
}

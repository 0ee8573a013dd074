/*
 * Spends ticket items to speed up a building's item generation. Prepare takes the generated item's
 * required time minus timeElapsedForProduce as the time left, then subtracts the summed ticket
 * time to set m_complete. It charges the tickets for a manageable user, moves collectedAt back by
 * the ticket total and logs both times. Execute, only for the self user, calls BoostItem when the
 * tickets cover the rest and FasterItem otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Building_fasterCollectItemWithTicket)]
	public class FasterCollectItemAction : BuildingAction{	
		protected PriceModel price{
			get{
				return new PriceModel(0L, 0, 0L, m_items);
			}
		}
		
		[SerializableField("fastedStartedAt")]
		protected DateTime fastedStartedAt = new DateTime(); // 完成するために必要な時間分はやめた時刻よりも前の scheduleStartedAt に対して時刻が設定される
		
		/// <summary>
		/// Set by Prepare and read by Execute; it has no SerializableField.
		/// </summary>
		private bool m_complete = false;
		
		[SerializableField("items","使用したチケット")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public FasterCollectItemAction() {}
		public FasterCollectItemAction(BuildingModel building, PriceModel price) : base(building) {

			m_items = price.items;
		}
		
		protected override bool DontManipulateVersionInTeam(){
			return true;
		}
		
		public override bool PrepareImpl(UserModel context){
			
			var building = GetValue(context.buildings);
			
			var nowStartDate = building.collectedAt;
			var nowTime = building.timeElapsedForProduce;
			
			// Example: a 4-hour item with 1 hour elapsed leaves 3 hours, so 3 or more hours of
			// tickets set m_complete.
			var fastedRemain = building.GetGenerateItem().time.Value - nowTime;
			
			var ts = TimeSpan.Zero;
			
			foreach( var item in m_items ){
				// The cast result is used without a check, so each item is expected to be a
				// ticket.
				var def = item.Item as TicketItemDef;
				
				var t = def.value;
				var t_t = TimeSpan.FromTicks( t.Ticks * item.Count );
				
				ts = ts.Add( t_t );
			}
			
			fastedRemain = fastedRemain.Subtract( ts );
			
			if( fastedRemain <= TimeSpan.Zero ){
				m_complete = true;
			}
			else{
				m_complete = false;
			}
			
			if(IsManageable(context))
			{
				context.Pay(price);
			}
			
			// The shift starts from collectedAt, not from the production elapsed time used above.
			fastedStartedAt = nowStartDate.Subtract( ts );

			Debug.Log(nowStartDate);
			Debug.Log(fastedStartedAt);
			
			return base.PrepareImpl(context);
		}
		
		public override bool ExecuteImpl(UserModel user){
			if(user.id == self.id){
				BuildingModel building = GetValue(user.buildings);
				if( m_complete ){
					// BoostItem also takes the user, while FasterItem takes only the time.
					building.BoostItem( user, fastedStartedAt );
				}
				else{
					building.FasterItem( fastedStartedAt );
				}
				
				self.SetDirty(false);
			}
			return true;
		}
	}
	
	internal static class FasterCollectItemActionExtensions{
		public static FasterCollectItemAction FasterCollectItem(this IHasUserExecutor user, BuildingModel model, PriceModel price){
			var action = new FasterCollectItemAction(model, price);
			return user.Execute(action);
		}

	}
}

/*
 * Spends ticket items to speed up a building's current production. Prepare scales the real time
 * since production started by speedForProduce and subtracts it from the first product item's time.
 * It then subtracts the ticket total to set m_complete, charges the tickets for a manageable user
 * and moves the start time back by the ticket total. Execute, only for the self user, calls
 * BoostProduct or FasterProduct with that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Building_fasterProductWithTicket)]
	public class FasterProductAction : BuildingAction{	
		protected PriceModel price{
			get{
				return new PriceModel(0L, 0, 0L, m_items);
			}
		}
		
		[SerializableField("fastedStartedAt")]
		protected DateTime fastedStartedAt; // 完成するために必要な時間分はやめた時刻よりも前の scheduleStartedAt に対して時刻が設定される
		
		/// <summary>
		/// Set by Prepare and read by Execute; it has no SerializableField.
		/// </summary>
		private bool m_complete = false;
		
		[SerializableField("items","使用したチケット")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public FasterProductAction() {}
		public FasterProductAction(BuildingModel building, PriceModel price) : base(building) {
			m_items = price.items;
		}
		
		protected override bool DontManipulateVersionInTeam(){
			return true;
		}
		
		public override bool PrepareImpl(UserModel context){
			
			var building = GetValue(context.buildings);

			var nowStartDate = building.productItem.GetStartedAt(building);
			
			// Example: 30 minutes since the start at speed 2 counts as 60 minutes of production.
			var ts = (TimeProvider.time - nowStartDate).Mul( building.speedForProduce );
			
			// Only the product item at index 0 is measured.
			var fastedRemain = building.productItem.GetItem( 0 ).time.Value - ts;
			
			var ticketTime = TimeSpan.Zero;
			foreach( var item in m_items ){
				var def = item.Item as TicketItemDef;
				
				var t = def.value;
				var t_t = TimeSpan.FromTicks( t.Ticks * item.Count );
				
				ticketTime = ticketTime.Add( t_t );
			}
			
			// Example: a 2-hour item with 60 scaled minutes done and 1 hour of tickets leaves
			// zero, which sets m_complete.
			fastedRemain = fastedRemain.Subtract( ticketTime );
			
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
			
			// Example: a start of 09:00 with 45 minutes of tickets gives 08:15.
			fastedStartedAt = nowStartDate.Subtract( ticketTime );

			
			return base.PrepareImpl(context);
		}
		
		public override bool ExecuteImpl(UserModel user){
			// For a user other than self nothing changes, but execution still succeeds.
			if(user.id == self.id){
				BuildingModel building = GetValue(user.buildings);
				if( m_complete ){
					building.BoostProduct( user, fastedStartedAt );
				}
				else{
					building.FasterProduct( user, fastedStartedAt );		
				}
				
				self.SetDirty(false);
			}
			return true;
		}
	}
	
	internal static class FasterProductActionExtensions{
		public static FasterProductAction FasterProduct(this IHasUserExecutor user, BuildingModel model, PriceModel price){
			var action = new FasterProductAction(model, price);
			return user.Execute(action);
		}
	}
}

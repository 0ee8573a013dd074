/*
 * Spends ticket items to speed up a building's coin accumulation. Prepare measures the time since
 * the last collection against increaseTime and subtracts the summed ticket time to set m_complete.
 * It charges the tickets for a manageable user and moves collectedAt back by the ticket total.
 * Execute, only when the acting user is self, calls BoostCoin if the tickets cover the rest and
 * FasterCoin otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Building_fasterCoinWithTicket)]
	public class FasterCoinAction : BuildingAction{	
		protected PriceModel price{
			get{
				return new PriceModel(0L, 0, 0L, m_items);
			}
		}
		
		[SerializableField("fastedStartedAt")]
		protected DateTime fastedStartedAt = new DateTime();
		
		/// <summary>
		/// Set by Prepare and read by Execute; it has no SerializableField.
		/// </summary>
		private bool m_complete = false;
		
		[SerializableField("items","使用したチケット")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public FasterCoinAction() {}
		public FasterCoinAction(BuildingModel building, PriceModel price) : base(building) {
			
			m_items = price.items;
		}
		
		protected override bool DontManipulateVersionInTeam(){
			return true;
		}
		
		public override bool PrepareImpl(UserModel context){
			
			var building = GetValue(context.buildings);
			
			var nowStartDate = building.collectedAt;
			var nowTime = TimeProvider.time;
			
			var ts = nowTime - building.collectedAt;
			
			// Example: increaseTime of 60 minutes and 20 minutes since collection leaves 40; 30
			// minutes of tickets then leaves 10, so m_complete stays false.
			var fastedRemain = building.increaseTime - ts;
			
			var ticketTime = TimeSpan.Zero;
			foreach( var item in m_items ){
				var def = item.Item as TicketItemDef;
				
				var t = def.value;
				var t_t = TimeSpan.FromTicks( t.Ticks * item.Count );
				
				ticketTime = ticketTime.Add( t_t );
			}
			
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
			
			// The collection time is shifted back, not the current time, so the elapsed time grows
			// by the ticket total.
			fastedStartedAt = nowStartDate.Subtract( ticketTime );
			
			return base.PrepareImpl(context);
		}
		
		public override bool ExecuteImpl(UserModel user){
			// For a user other than self nothing on the building changes, but execution still
			// succeeds.
			if(user.id == self.id){
				BuildingModel building = GetValue(user.buildings);
				if( m_complete ){
					building.BoostCoin( fastedStartedAt );
				}
				else{
					building.FasterCoin( fastedStartedAt );		
				}
				
				self.SetDirty(false);
			}
			return true;
		}
	}
	
	internal static class FasterCoinActionExtensions{
		public static FasterCoinAction FasterCoin(this IHasUserExecutor user, BuildingModel model, PriceModel price){
			var action = new FasterCoinAction(model, price);
			return user.Execute(action);
		}
	}
}

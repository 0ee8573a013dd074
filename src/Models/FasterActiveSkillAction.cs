/*
 * Spends ticket items to shorten a building's active skill cooldown. Prepare sums each ticket's
 * time value times its count and subtracts that from the remaining cooldown to set m_complete. It
 * then charges the tickets when the user may manage the building, and moves the skill invoke time
 * back by the ticket total. Execute passes that earlier time to FasterActiveSkill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Building_fasterSkillCoolTimeWithTicket)]
	public class FasterActiveSkillAction : BuildingAction{	
		/// <summary>
		/// A ticket-only price built from m_items, with the three other amounts set to zero.
		/// </summary>
		protected PriceModel price{
			get{
				return new PriceModel(0L, 0, 0L, m_items);
			}
		}
		
		/// <summary>
		/// Set by Prepare to activeSkillInvokeAt minus the ticket total, and serialized for
		/// Execute.
		/// </summary>
		[SerializableField("fastedStartedAt")]
		protected DateTime fastedStartedAt = new DateTime();
		
		/// <summary>
		/// Set by Prepare and read by Execute; it has no SerializableField.
		/// </summary>
		private bool m_complete = false;
		
		[SerializableField("items","使用したチケット")]
		protected List<ItemModel> m_items = new List<ItemModel>();

		public FasterActiveSkillAction() {}
		public FasterActiveSkillAction(BuildingModel building, PriceModel price) : base(building) {

			m_items = price.items;
		}

		public override bool PrepareImpl(UserModel context){
			
			var building = GetValue(context.buildings);

			var nowStartDate = building.activeSkillInvokeAt;
			var fastedRemain = building.activeSkillRemainings;
			
			var ts = TimeSpan.Zero;
			foreach( var item in m_items ){
				var def = item.Item as TicketItemDef;
				
				// The cast result is used without a check, so m_items is expected to hold only
				// ticket items. Example: a 30-minute ticket with count 3 adds 90 minutes.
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
			
			// Example: a skill invoked at 12:00 with 90 minutes of tickets gives 10:30, so the
			// cooldown counts as 90 minutes further along.
			fastedStartedAt = nowStartDate.Subtract( ts );
			
			return base.PrepareImpl(context);
		}
		
		public override bool ExecuteImpl(UserModel user){
			var building = GetValue(user.buildings);
			
			if( m_complete ){
				building.FasterActiveSkill( fastedStartedAt );
			}
			else{
				building.FasterActiveSkill( fastedStartedAt );
			}
			
			self.SetDirty(false);
			
			return true;
		}
	}
	
	internal static class FasterActiveSkillActionExtensions{
		public static FasterActiveSkillAction FasterActiveSkill(this IHasUserExecutor user, BuildingModel model, PriceModel price){
			var action = new FasterActiveSkillAction(model, price);
			return user.Execute(action);
		}

	}
}

/*
 * Collects a building's accumulated coins. Prepare works out the collectable amount, adds it to
 * the user's coin at once and sets collectedAt to the current time. Execute passes the same amount
 * to the building's Collect when the user may manage it.
 */
using UnityEngine;
using System;
using President.Models;

namespace President.Models{
	[MultiPlayAction(true)]
	[PresidentAction(ActionType.Building_collect,"コインを回収")]
	public class CollectAction : BuildingAction{
		/// <summary>
		/// Set by Prepare and serialized, so Execute passes on the same amount that was credited.
		/// </summary>
		[SerializableField("collectedCoin")]
		protected int m_collectedCoin;

		public CollectAction(){
		}

		public CollectAction(BuildingModel building) : base(building){
		}
		
		protected override bool DontManipulateVersionInTeam(){
			return true;
		}
		
		public override bool IsCollectingAction()
		{
			return true;
		}
		
		public override bool PrepareImpl (UserModel user)
		{
			var building = GetValue(user.buildings);

			// A missing building collects nothing, and Prepare still succeeds.
			if( building != null ){
				m_collectedCoin = building.GetCollectableCoins(user);
				user.coin += m_collectedCoin;

				building.collectedAt = TimeProvider.time;
			}
			
			return true;
		}
		
		public override bool  ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			if( IsManageable(user) )
			{
				building.Collect(user, m_collectedCoin);
			}

			self.SetDirty(false);

			return true;
		}
	}

	internal static class CollectActionExtensions{
		public static CollectAction Collect(this IHasUserExecutor user, BuildingModel model){
			var action = new CollectAction(model);
			return  user.Execute(action);
		}
	}
}

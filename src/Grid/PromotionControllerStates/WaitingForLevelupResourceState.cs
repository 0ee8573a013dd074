/*
 * Waits until the user can pay for the building's next level, then moves to
 * WaitingForStartLevelupState. It keeps waiting only while the model is available and the player's
 * level-up balloon preference is on.
 */
using UnityEngine;
using President.Models;
using President.App;
using President.Models.Defs;

namespace President.Grid.PromotionControllerStates
{
	public class WaitingForLevelupResourceState : WaitingForResourceState
	{
		public WaitingForLevelupResourceState () : base () { }
		
		protected override bool IsWaiting ()
		{
			return model.available && SingletonBehaviour<Main>.Instance.playerPrefsModel.viewLevelUpBalloon;
		}
		
		protected override bool CheckResource ()
		{
			var upgrade = model.buildingParam.GetNext();
			// Fails when there is no next level or no user.
			return upgrade != null && m_user != null
				&& m_user.IsPayable(upgrade.levelUpPrice);
		}
		
		protected override void Foward ()
		{
			Enter<WaitingForStartLevelupState> ();
		}
	}
}

/*
 * Asks the player to confirm a return to the single-player map while grid input is locked. Yes
 * calls GoToSingle, and No or Back returns to InGameState.
 */
using President.Grid;
using President.Models;
using President.Networking;

using Message;


namespace President.App.MainStates {

	public class ConfirmReturnToSingleState : PlayingState {

		public ConfirmReturnToSingleState ()
		{
		}

		protected override void EnterImpl ()
		{
			SingletonBehaviour<GridInput>.Instance.Lock ();

			var isMultiEnd = false;
			var str = GameString.GetString(Common_msg.RETURN_HOMETOWN_QUESTION);
			// NPC対戦中かつ、プレイヤーが自分ひとりの場合はタイトル＆単独マップへ戻す
			if (Session.current.isNpcMulti && Session.current.otherUsers.Count < 2) {
				str = GameString.GetString (Common_msg.RETURN_HOMETOWN_QUESTION_FROMNPCMATCH);
				isMultiEnd = true;
			}
			m_basePanel = gameUI.ShowConfirmPanel (
				str,
				() => {
				if(isMultiEnd) {
					// In an NPC match with fewer than two other users, the match is also
					// force-ended. GoToSingle runs without waiting for that response.
					HttpManager.I.MultiForceEnd(1, res => {});
				}
				GoToSingle();
			}, () => {
				Enter<InGameState>();
			});
			panels.Manage (m_basePanel);
		}

		protected override void LeaveImpl ()
		{
			SingletonBehaviour<GridInput>.Instance.Unlock ();
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide ())
			{
				Enter<InGameState> ();
			}
		}
	}

}

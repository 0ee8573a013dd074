/*
 * Asks for confirmation to clear the cache: yes deletes it and reboots immediately; no or back
 * returns to OffState, and leaving hides the confirmation panel.
 */
using UnityEngine;
using Message;

namespace President.App.MainStates.SetUpStates.InternalStates
{
	public class ClearCasheState : Base
	{
		Panel m_panel;
		public ClearCasheState()
		{
		}

		protected override void EnterImpl()
		{
			m_panel = gameUI.ShowConfirmPanel(GameString.GetString(Common_msg.OPTION_CLEAR_CACHE_CONFIRM),
	             () => 
		         {
					CacheUtil.DeleteCache();
					Main.RebootImmediate();
				}, 
				() => {Enter<OffState>();}
			);
		}
		protected override void LeaveImpl()
		{
			m_panel.Hide();
		}

		protected override void OnBack()
		{
			Enter<OffState>();
		}
	}
}

/*
 * On entry, shows the soft-sleep alert, releases multiplayer, stops polling and clears the
 * session's calculators. The alert's close and leaving the state both call TryReboot, and its flag
 * makes the immediate reboot happen only once.
 */
using Message;
using President.Models;
using President.Networking;
namespace President.App.MainStates
{
	public class SoftSleepState : Base
	{
		private bool m_rebooted;

		public SoftSleepState() : base()
		{
		}
		protected override void EnterImpl()
		{
			panels.Manage(GameUI.Instance.ShowAlertDialog(GameString.GetString(Common_msg.SOFT_SLEEP_CONFIRM), () =>{
				TryReboot();
			}));

			MultiPlayManager.Instance.Release();
			PollingController.Instance.StopPolling();
			Session.current.ClearCalculators();
		}
		
		protected override void LeaveImpl()
		{
			TryReboot();
		}

		private void TryReboot()
		{
			if (!m_rebooted) {
				m_rebooted = true;
				Main.RebootImmediate();
			}
		}
	}
}

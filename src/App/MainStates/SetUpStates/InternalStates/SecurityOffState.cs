using Message;

using President.Models;
using President.Models.Apis.SetUp;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates.SetUpStates.InternalStates
{
	/// <summary>
	/// Turns the parental password off: the current password is sent to the server, and the
	/// setting changes only once the server accepts it.
	/// </summary>
	public class SecurityOffState : Base
	{
		PanelSecurityOff m_panel;
		string m_password;

		public SecurityOffState()
		{
		}

		protected override void EnterImpl()
		{
			var viewModel = new SecurityViewModel();
			viewModel.OnInputPassword += (object value) => { m_password = value.ToString(); };
			viewModel.OnOk += OnOk;
			viewModel.OnRequestBack += OnClose;
			viewModel.OnRequestClose += OnClose;

			m_panel = panels.Show<PanelSecurityOff>("SecurityOffPanel", viewModel);
		}

		protected override void OnBack()
		{
			OnClose();
		}

		void OnClose()
		{
			Enter<OffState>();
		}

		void OnOk()
		{
			// An empty password is rejected here and never sent.
			if (string.IsNullOrEmpty(m_password))
			{
				gameUI.ShowAlertDialog(GameString.GetString(Common_msg.REGISTER_ERROR_EMPTY_PASSWORD), () => { });
				return;
			}
			manager.WithPanelLock(m_panel, manager.WithNetwork(
				new ResetParentalPassword(m_password).Request(HandleResponse)));
		}

		void HandleResponse(Error error, SuccessModel result)
		{
			if (error.hasError)
			{
				gameUI.ShowAlertDialog(error.message, () => { });
				return;
			}
			if (!result.success)
			{
				gameUI.ShowAlertDialog(GameString.GetString(Common_msg.OPTION_SAFETY_PASSWORD_INVALID), () => { });
				return;
			}

			manager.settings.enableSecurity = false;
			// The settings panel shows the new state behind the dialog.
			manager.SetDirty();
			gameUI.ShowAlertDialog(GameString.GetString(Common_msg.OPTION_SAFETY_DISABLED), OnClose);
		}

		protected override void LeaveImpl()
		{
			panels.Hide(m_panel);
		}
	}
}

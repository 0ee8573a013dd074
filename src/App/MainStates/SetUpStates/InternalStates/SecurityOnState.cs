using Message;

using President.Models;
using President.Models.Apis.SetUp;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates.SetUpStates.InternalStates
{
	/// <summary>
	/// Turns the parental password on: the password and its confirmation are sent to the server,
	/// and the setting changes only once the server accepts them.
	/// </summary>
	public class SecurityOnState : Base
	{
		PanelSecurityOn m_panel;
		string m_password;
		string m_confirmPassword;

		public SecurityOnState()
		{
		}

		protected override void EnterImpl()
		{
			var viewModel = new SecurityViewModel();
			viewModel.OnInputPassword += (object value) => { m_password = value.ToString(); };
			viewModel.OnInputConfirmPassword += (object value) => { m_confirmPassword = value.ToString(); };
			viewModel.OnOk += OnOk;
			viewModel.OnRequestBack += OnClose;
			viewModel.OnRequestClose += OnClose;

			m_panel = panels.Show<PanelSecurityOn>("SecurityOnPanel", viewModel);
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
				new SetParentalPassword(m_password, m_confirmPassword).Request(HandleResponse)));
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

			manager.settings.enableSecurity = true;
			// The settings panel shows the new state behind the dialog.
			manager.SetDirty();
			gameUI.ShowAlertDialog(GameString.GetString(Common_msg.OPTION_SAFETY_ENABLED), OnClose);
		}

		protected override void LeaveImpl()
		{
			panels.Hide(m_panel);
		}
	}
}

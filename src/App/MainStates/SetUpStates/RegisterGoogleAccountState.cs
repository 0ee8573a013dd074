using Message;

using President.Models;
using President.ViewModels;

namespace President.App.MainStates.SetUpStates
{
	/// <summary>
	/// Registers the guest account under the device's Google account and a password. The account
	/// is the first one the device reports; on a device signed in to none there is nothing to
	/// register and the empty address is reported.
	/// </summary>
	public class RegisterGoogleAccountState : Base
	{
		RegisterGoogleAccountInfo m_registrationInfo;
		BasicPanel m_panel;

		public RegisterGoogleAccountState()
		{
		}

		protected override void EnterImpl()
		{
			m_registrationInfo = new RegisterGoogleAccountInfo();

			var viewModel = new AdvancedGoogleRegistrationViewModel(m_registrationInfo);
			viewModel.OnRequestBack += Close;
			viewModel.OnRequestClose += Close;
			viewModel.OnOk += OnOk;

			m_panel = panels.Show<BasicPanel>("RegisterGoogleAccountPanel", viewModel);
		}

		public override void OnBack()
		{
			Close();
		}

		void OnOk()
		{
			if (m_registrationInfo.account == null)
			{
				gameUI.ShowAlertDialog(GameString.GetString(Common_msg.REGISTER_ERROR_EMPTY_EMAIL), () => { });
				return;
			}
			if (m_registrationInfo.IsValid())
			{
				WithPanelLock(m_panel, WithNetwork(
					m_registrationInfo.CreateRequest().Request(HandleResponse)
				));
			}
			else
			{
				gameUI.ShowAlertDialog(m_registrationInfo.GetErrorDetail(), () => { });
			}
		}

		void HandleResponse(Error error, None none)
		{
			if (!error.hasError)
			{
				var settings = manager.settingModel;
				if (settings != null)
				{
					settings.accountType = AccountType.GOOGLE;
					settings.email = m_registrationInfo.mail;
				}
				gameUI.ShowAlertDialog(GameString.GetString(Common_msg.REGISTER_ACCOUNT_SUCCEEDED), Close);
			}
			else
			{
				gameUI.ShowAlertDialog(error.message, () => { });
			}
		}

		void Close()
		{
			Enter<AccountMenuState>();
		}
	}
}

using Message;

using President.Models;
using President.ViewModels;

namespace President.App.MainStates.SetUpStates
{
	/// <summary>
	/// Registers the guest account under an e-mail address, a password and a secret question.
	/// The form is checked here first; the account type and address change only once the server
	/// accepts them.
	/// </summary>
	public class RegisterEmailAccountState : Base
	{
		RegisterAccountInfo m_registrationInfo;
		PanelRegisterEmailAccount m_panel;

		public RegisterEmailAccountState()
		{
		}

		protected override void EnterImpl()
		{
			// A fresh info on every entry, so earlier input is not kept.
			m_registrationInfo = new RegisterAccountInfo();

			var viewModel = new AdvancedRegistrationViewModel(m_registrationInfo);
			viewModel.OnRequestBack += Close;
			viewModel.OnRequestClose += Close;
			viewModel.OnOk += OnOk;

			m_panel = panels.Show<PanelRegisterEmailAccount>("RegisterEmailAccountPanel");
			m_panel.SetViewModel(viewModel);
		}

		public override void OnBack()
		{
			Close();
		}

		void OnOk()
		{
			// Invalid input is reported locally and no request is sent.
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
					settings.accountType = AccountType.PRESIDENT;
					settings.email = m_registrationInfo.mail;
				}
				gameUI.ShowAlertDialog(GameString.GetString(Common_msg.REGISTER_ACCOUNT_SUCCEEDED), Close);
			}
			else
			{
				// An error leaves the form open to retry.
				gameUI.ShowAlertDialog(error.message, () => { });
			}
		}

		void Close()
		{
			Enter<AccountMenuState>();
		}
	}
}

/*
 * Collects a new password, validates it locally, sends the change request while the panel is
 * locked, and reports the outcome in an alert. On success, closing the alert returns to the
 * account menu.
 */
using Message;

using President.Models;
using President.Networking;
using President.ViewModels;
using UnityEngine;

namespace President.App.MainStates.SetUpStates
{
	public class ChangePasswordState : Base
	{
		AccountChangePasswordInfo m_registrationInfo;
		PanelBase m_panel;

		public ChangePasswordState()
		{
		}

		/// <summary>
		/// Must run before EnterImpl, which builds the view model from m_registrationInfo; Google
		/// accounts get GoogleAccountChangePasswordInfo.
		/// </summary>
		public void Setup(bool isGoogle)
		{
			if (isGoogle)
			{
				m_registrationInfo = new GoogleAccountChangePasswordInfo();
			}
			else
			{
				m_registrationInfo = new AccountChangePasswordInfo();
			}
		}

		protected override void EnterImpl()
		{
			ChangePasswordViewModel viewModel = new ChangePasswordViewModel(
				m_registrationInfo
			);
			viewModel.OnRequestBack += Close;
			viewModel.OnRequestClose += Close;
			viewModel.OnOk += OnOk;

			m_panel = panels.Show<BasicPanel>("ChangePasswordPanel", viewModel);
		}


		public override void OnBack()
		{
			Close();
		}

		void OnOk()
		{
			// Invalid input shows the error detail and sends no request; the panel stays open.
			if (m_registrationInfo.IsValid())
			{
				WithPanelLock(m_panel, WithNetwork(
					m_registrationInfo.CreateRequest().Request(HandleResponse)
				));
			}
			else
			{
				gameUI.ShowAlertDialog(m_registrationInfo.GetErrorDetail(),
				                       () => {
					return;
				}
				);
			}
		}

		void HandleResponse(Error error, None none)
		{
			// On success, closing the alert returns to AccountMenuState; on error, the alert
			// closes and the panel stays open for another try.
			if (!error.hasError)
			{
				gameUI.ShowAlertDialog(
					GameString.GetString(Message.Common_msg.ACCOUNT_CHANGE_PASSWORD_SUCCEEDED),
					Close);
			}
			else
			{
				gameUI.ShowAlertDialog(error.message,
				                       () => {return;});
			}
		}

		void Close()
		{
			Enter<AccountMenuState>();
		}
	}
}

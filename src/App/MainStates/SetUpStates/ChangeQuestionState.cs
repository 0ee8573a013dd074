/*
 * Changes the account's security question with the same flow as the password change: local check,
 * locked request, then an alert.
 */
using Message;

using President.Models;
using President.Networking;
using President.ViewModels;
using UnityEngine;

namespace President.App.MainStates.SetUpStates
{
	public class ChangeQuestionState : Base
	{
		AccountChangeQuestionInfo m_registrationInfo;
		PanelBase m_panel;
		public ChangeQuestionState()
		{
		}
		
		protected override void EnterImpl()
		{
			// Created fresh on each entry, so input from an earlier visit is not kept.
			m_registrationInfo	= new AccountChangeQuestionInfo();
			
			ChangeQuestionViewModel viewModel = new ChangeQuestionViewModel(m_registrationInfo);
			viewModel.OnRequestBack += Close;
			viewModel.OnRequestClose += Close;
			viewModel.OnOk += OnOk;
			
			m_panel = panels.Show<BasicPanel>("ChangeQuestionPanel", viewModel);
		}

		
		public override void OnBack()
		{
			Close();
		}
		
		void OnOk()
		{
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
			if (!error.hasError)
			{
				gameUI.ShowAlertDialog(
					GameString.GetString(Message.Common_msg.ACCOUNT_CHANGE_QUESTION_SUCCEEDED),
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

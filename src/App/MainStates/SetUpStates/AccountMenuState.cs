/*
 * Shows the account menu and routes each menu action to its setup state; close, back and the
 * menu's back request all return to SetUpState.
 */
using President.Models;
using President.ViewModels;
using UnityEngine;
using President.Networking;
using Message;

namespace President.App.MainStates.SetUpStates
{
	public class AccountMenuState : Base
	{
		public AccountMenuState()
		{
		}

		public SettingModel settings
		{
			get
			{
				// Settings exist only when the current login model is a PlayingLoginModel;
				// otherwise this returns null.
				PlayingLoginModel loginModel = manager.currentLoginModel as PlayingLoginModel;
				if (loginModel != null)
				{
					return loginModel.setting;
				}
				return null;
			} 
		}

		protected override void EnterImpl()
		{
			AccountMenuViewModel viewModel = new AccountMenuViewModel(
				manager.loginUserModel,
				settings);
			viewModel.OnRequestClose += OnClose;
			viewModel.OnRequestBack += OnClose;
			viewModel.OnChangeName += OnChangeName;
			viewModel.OnRegister+= OnRegister;
			viewModel.OnRegisterGoogle+= OnRegisterGoogle;
			viewModel.OnChangePassword+= OnChangePassword;
			viewModel.OnChangeQuestion+= OnChangeQuestion;

			panels.Show<PanelAccountMenu>("AccountMenuPanel", viewModel);
		}

		public override void OnBack()
		{
			OnClose();
		}

		void OnChangeName()
		{
			Enter<InputNameState>();
		}

		void OnRegister()
		{
			Enter<RegisterEmailAccountState>();
		}

		void OnRegisterGoogle()
		{
			Enter<RegisterGoogleAccountState>();
		}

		void OnChangePassword()
		{
			// Before entry, ChangePasswordState is told whether the account type is GOOGLE, which
			// picks the info object it builds.
			Enter<ChangePasswordState>((state) => {
				state.Setup(settings.accountType == AccountType.GOOGLE);
			});
		}

		void OnChangeQuestion()
		{
			Enter<ChangeQuestionState>();
		}

		void OnClose()
		{
			Enter<SetUpState>();
		}
	}
}

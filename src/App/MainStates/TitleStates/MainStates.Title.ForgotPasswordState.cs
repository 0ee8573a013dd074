/*
 * Collects details about a forgotten account, validates them and opens the device mail app with a
 * filled-in support message. The body contains labelled sections for account type, user name, rank
 * and mail. An accountType of 1 adds the secret question and answer. A footer is filled in with
 * the device user agent and the native version name. Back and close return to the login select
 * state.
 */
using President.Models;

namespace President.App.MainStates.TitleStates
{
	using Message = Message.Common_msg;
	using President.Views;
public class ForgotPasswordState : Base
{
	private ForgotAccountInfo m_registrationInfo;

	override protected void EnterImpl()
	{
		m_registrationInfo = new ForgotAccountInfo();
		var viewModel = new ViewModels.ForgotPasswordViewModel(m_registrationInfo);
		viewModel.OnRequestClose += Close;
		viewModel.OnRequestBack += Close;
		viewModel.OnOk += OnOk;
		var panel = panels.Show<PanelForgotPassword>("ForgotPasswordPanel" , viewModel);
	}

	private void OnOk()
	{
        // Invalid input shows the error detail from the registration info, and no mail app is
        // opened.
        if (m_registrationInfo.IsValid())
        {
            LaunchMailer();
        }
        else
        {
            gameUI.ShowAlertDialog(m_registrationInfo.GetErrorDetail() , () => {});
        }
	}
	
	private void LaunchMailer()
	{
		// Decides both the account type label and whether the secret question and answer are added
		// to the body.
		bool isAdvancedLogin = m_registrationInfo.accountType == 1;
		
		string address = GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_ADDRESS);
		string subject = GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_SUBJECT);
		string body = GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_BODY_1) + "\n";
		
		if(isAdvancedLogin)
		{
			body += GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_TYPE_EMAIL) + "\n\n";
		}
		else
		{
			body += GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_TYPE_GOOGLE) + "\n\n";
		}
		
		body += GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_BODY_2) + "\n";
		body += m_registrationInfo.userName + "\n\n";
		
		body += GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_BODY_3) + "\n";
		body += m_registrationInfo.rank + "\n\n";
		
		body += GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_BODY_4) + "\n";
		body += m_registrationInfo.mail + "\n\n";
		
		if(isAdvancedLogin)
		{
			body += GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_BODY_5) + "\n";
			body += m_registrationInfo.secretQuestion + "\n\n";
			body += GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_BODY_6) + "\n";
			body += m_registrationInfo.secretAnswer + "\n\n";
		}
		
		// The footer format string receives the user agent as argument 0 and the native version
		// name as argument 1.
		body += "\n" + string.Format(
			GameString.GetString(Message.ACCOUNT_FORGOT_MAIL_FOOTER),
			Native.Instance.getDefaultUserAgent(),
			Native.Instance.getNativeVersionName()
		);
		
		// Address, subject and body are concatenated into the mailto link, with subject and body percent-encoded.
		UnityEngine.Application.OpenURL("mailto:" + address + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(body));
	}

	private void Close()
	{
		Enter<AdvancedLoginSelectState>();
	}
}
}

/*
 * Runs the advanced login flow for Google accounts. It creates Google registration info, and
 * isGoogleAccount returns true, which the base EnterImpl passes to the view model. OnOk builds the
 * login request from the Google-typed registration info.
 */
using President.Models;

namespace President.App.MainStates.TitleStates
{
public class AdvancedGoogleLoginState : AdvancedLoginState
{
	private GoogleLoginAccountInfo registrationInfo
	{
		get
		{
			return m_registrationInfo as GoogleLoginAccountInfo;
		}
	}

	override public bool isGoogleAccount
	{
		get
		{
			return true;
		}
	}

	protected override RegistrationInfo CreateRegistrationInfo()
	{
		return new GoogleLoginAccountInfo();
	}

	private void OnForgotPassword()
	{
		Enter<ForgotPasswordState>();
	}

	protected override void OnOk()
	{
		if (m_registrationInfo.IsValid())
		{
			WithPanelLock(
				m_panel,
				WithNetwork(
					registrationInfo
						.CreateRequest(NetworkNative.getUniqueDeviceId())
						.Request(HandleLoginResponse)
				)
			);
		}
		else
		{
			gameUI.ShowAlertDialog(m_registrationInfo.GetErrorDetail() , () => {});
		}
	}
}
}

/*
 * Shows the advanced login panel, checks the entered credentials and sends the login request.
 * CreateRegistrationInfo and OnOk are virtual, so a subclass can change the account type and the
 * request. A successful response stores the auth token and key, and sets the flags that make the
 * next start pre-download buildings. It then fades out and enters TitleState or
 * PseudoOpeningState, depending on whether the region's service has ended.
 */
using System;
using System.Collections.Generic;
using President.Models;

namespace President.App.MainStates.TitleStates
{
	using Message = Message.Common_msg;
public class AdvancedLoginState : Base
{
	protected RegistrationInfo m_registrationInfo;
	protected PanelBase m_panel;

	/// <summary>
	/// The as-cast returns null when a subclass creates a different RegistrationInfo type; such a
	/// subclass must supply its own request path.
	/// </summary>
	private LoginAccountInfo registrationInfo
	{
		get
		{
			return m_registrationInfo as LoginAccountInfo;
		}
	}

	virtual public bool isGoogleAccount
	{
		get
		{
			return false;
		}
	}

	override protected void EnterImpl()
	{
		m_registrationInfo = CreateRegistrationInfo();
		var viewModel = new ViewModels.AdvancedLoginViewModel(m_registrationInfo , isGoogleAccount);
		viewModel.OnRequestBack += Close;
		viewModel.OnRequestClose += Close;
		viewModel.OnOk += OnOk;
		viewModel.OnForgotPassword += OnForgotPassword;
		m_panel = panels.Show<PanelAdvancedLogin>("AdvancedLoginPanel" , viewModel);
	}

	virtual protected RegistrationInfo CreateRegistrationInfo()
	{
		return new LoginAccountInfo();
	}

	private void OnForgotPassword()
	{
		Enter<ForgotPasswordState>();
	}

	virtual protected void OnOk()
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

	protected void HandleLoginResponse(Error error, AdvancedLoginResponse response, Dictionary<string, string> headers)
	{
		if (!error.hasError)
		{
			var playerPrefs = manager.manager.playerPrefsModel;
			// The token is read from a response header; the Dictionary indexer throws
			// KeyNotFoundException if that header is missing.
			HttpManager.Instance.StoreAuthInfo(headers["X-BRAROVIK-PRESIDENT-TOKEN"] , response.key);
			Networking.ApiRequester.Instance.cityRegion = playerPrefs.region;

			gameUI.ShowAlertDialog(GameString.GetString(Message.ACCOUNT_LOGIN_SUCCEEDED), ()=>{
				panels.Hide();

				playerPrefs.agreement = true;
				// Set so that StartingState runs the building pre-download at the next load.
				playerPrefs.preloadCityBundles = true;
				playerPrefs.Save();


				System.Action IntoRegion = () => {
					if (ApiRegionManager.Instance.serviceEnd){
						manager.manager.State<Main>().Enter<TitleState>();
					}else {
						manager.manager.State<Main>().Enter<PseudoOpeningState>();
					}

				};
				
				// The region check runs only after the fade-out coroutine finishes.
				UnityUtils.InvokeAfterCoroutine (this, Fade.Instance.Out (), IntoRegion);
			});
		}
		else
		{
			gameUI.ShowAlertDialog(error.message , () => {});
		}
	}

	private void Close()
	{
		Enter<AdvancedLoginSelectState>();
	}
}
}

/*
 * Shows the menu for choosing a login method. It enters the regular login, Google login or
 * forgot-password state, and both back and close return to TitleMainState.
 */
using President.Views;

namespace President.App.MainStates.TitleStates
{
public class AdvancedLoginSelectState : Base
{
	private PanelBase m_panel;

	protected override void EnterImpl()
	{
		var viewModel = new ViewModels.AdvancedLoginSelectViewModel();
		viewModel.OnRequestBack += Close;
		viewModel.OnRequestClose += Close;
		viewModel.OnPresident += OnPresident;
		viewModel.OnGoogle += OnGoogle;
		viewModel.OnForgotPassword += OnForgotPassword;
		m_panel = panels.Show<PanelAdvancedLogin>("AdvancedLoginSelectPanel" , viewModel);
	}

	private void OnPresident()
	{
		Enter<AdvancedLoginState>();
	}

	private void OnGoogle()
	{
		Enter<AdvancedGoogleLoginState>();
	}

	private void OnForgotPassword()
	{
		Enter<ForgotPasswordState>();
	}

	private void Close()
	{
		Enter<TitleMainState>();
	}
}
}

/*
 * Drives the main settings screen. Entering creates a SetUpViewModel over player preferences and
 * the shared setting model, wires each of its request events to a handler here, shows the panel
 * and resets the local sub-state holder to OffState. Handlers change sound volume, toggle
 * server-side options through network requests, move the local holder into an internal sub-state,
 * or leave for another main state such as WebViewState. Closing works on two levels: with a
 * sub-state open it falls back to OffState, otherwise it leaves the screen.
 */
namespace President.App.MainStates.SetUpStates
{
    using System;
    using President.Models;
    using President.Models.Apis.SetUp;
    using President.Networking;
    using President.ViewModels;
    using Models.WebPage;
    using UnityEngine;
    using Object = UnityEngine.Object;
    using President.App.MainStates.SetUpStates.InternalStates;
    using President.Models.Apis;
    using President.Views;

    public class SetUpState : MainStates.Base, IHasStateHolder
    {
        public SetUpState()
        {

        }

        #region IHasStateHolder
        /// <summary>
        /// Holds the internal sub-states reached through this.LState&lt;SetUpState&gt;(). It is
        /// created with the instance and handed out only through the explicit interface method.
        /// </summary>
        private readonly StateHolder m_stateHolder = new StateHolder();
        
        IStateHolder IHasStateHolder.GetStateHolder()
        {
            return m_stateHolder;
        }
        #endregion

        #region API Models

        public PlayerPrefsModel prefs
        {
            get { return manager.playerPrefsModel; }
        }

        /// <summary>
        /// Read from Main.Instance rather than the manager. Its stopper and security flags decide
        /// which request or sub-state the toggles choose.
        /// </summary>
        public SettingModel settings
        {
            get { return Main.Instance.settingModel; }
        }

        #endregion

        #region ViewModel

        private SetUpViewModel m_viewModel;

        #endregion

        #region Panel

        private PanelSetUp m_panel;

        #endregion

        #region State

        protected override void EnterImpl()
        {
            m_viewModel = new SetUpViewModel(prefs, settings);

            m_viewModel.OnRequestClose += OnClose;
            m_viewModel.OnChangeBGMVolume += OnChangeBGMVolume;
            m_viewModel.OnChangeSEVolume += OnChangeSEVolume;
            m_viewModel.OnReleaseSE += OnReleaseSE;
            m_viewModel.OnPush += OnPush;
            m_viewModel.OnStopper += OnStopper;
            m_viewModel.OnSecurity += OnSecurity;
            m_viewModel.OnAccount += OnAccountMenu;
            m_viewModel.OnProfile += OnProfile;
            m_viewModel.OnAdvancedSettings += OnAdvancedSettings;
            m_viewModel.OnSerial += OnSerial;
            m_viewModel.OnClearCache += OnClearCache;
            m_viewModel.OnTermsOfService += OnTermsOfService;
            m_viewModel.OnPrivacyPolicy += OnPrivacyPolicy;
            m_viewModel.OnGoldTos += OnGoldTos;
            m_viewModel.OnComTrans += OnComTrans;
            m_viewModel.OnPayment += OnPayment;
            m_viewModel.OnLicense += OnLicense;
            m_viewModel.OnInquiry += OnInquiry;
            m_viewModel.OnGoldSummary += OnGoldSummary;
            m_viewModel.OnGachaRule += OnGachaRule;

            // Seeds the flag from the saved volume, so raising the slider from zero during this
            // visit restarts the music.
            if (prefs.BGMVolume <= 0.0f)
                m_bgmStopped = true;

            m_panel = panels.Show<PanelSetUp>(name:       "SetUpPanel", viewModel: m_viewModel);

            // The holder is reset to OffState on every entry, and OnClose tests for OffState to
            // decide whether to leave the screen.
            this.LState<SetUpState>().Enter<OffState>();
        }

        public override void OnBack()
        {
            OnClose();
        }

        #endregion

        #region GameMechanics

        private bool m_bgmStopped = false;
        #endregion

        #region OnRequest Actions

        private void OnClose()
        {
            // OffState means no internal sub-state is open, so close leaves the screen. It goes to
            // TitleState when a title controller instance exists, and otherwise to InGameState.
            // With any other sub-state open, close only returns the holder to OffState.
            if (this.GetCurrentLState<SetUpState>() is OffState)
            {
                if (Title.TitleController.Instance != null) manager.State<Main>().Enter<TitleState>();
                else                                        manager.State<Main>().Enter<InGameState>();
                m_panel.Hide();
            }else{
                this.LState<SetUpState>().Enter<OffState>();    
            }
        }

        private void OnChangeBGMVolume(float volume)
        {
            Logging.Debug("volume", volume.ToString());
            prefs.BGMVolume = volume;
            Singleton<SoundManager>.Instance.SetBGMVolume(volume);
            // Music restarts only on the change from stopped to audible, so dragging between 0.4
            // and 0.6 adjusts the volume without replaying. Reaching 0 stops all sound and marks
            // it as stopped.
            if(volume > 0f)
            {
                if (m_bgmStopped)
                {
                    SoundManager.I.PlayCurrentBGMs();
                    m_bgmStopped = false;
                }
            }else{
                m_bgmStopped = true;
                SoundManager.I.StopAll();
            }
        }

        private void OnChangeSEVolume(float volume)
        {
            prefs.SEVolume = volume;
            Singleton<SoundManager>.Instance.SetSEVolume(volume);
        }

        private void OnReleaseSE()
        {
            Singleton<SoundManager>.Instance.PlaySE(cueName:  "001_tap_ok");
        }

        private void OnAdvancedSettings()
        {
            this.LState<SetUpState>().Enter<AdvancedSettingsState>();
        }

        private void OnPush()
        {
            Enter<PushSettingsState>();
        }

        private void OnProfile()
        {
            Enter<MyProfileState>();
        }

        private void OnAccountMenu()
        {
            Enter<AccountMenuState>();
        }

        private void OnClearCache()
        {
            this.LState<SetUpState>().Enter<ClearCasheState>();
        }

        private void OnStopper()
        {
            // The current flag picks the request: SetStopper when the stopper is disabled,
            // ResetStopper when it is enabled. Both run with network handling and with the panel
            // locked. The flag itself changes only in the response handlers.
            if (!settings.enableStopper)
            {
                WithPanelLock(m_panel, WithNetwork(new SetStopper().Request(HandleSetStopperResponse)));
                return;
            }

            WithPanelLock(m_panel, WithNetwork(new ResetStopper().Request(HandleResetStopperResponse)));
        }

        /// <summary>
        /// On success this enables the stopper locally and shows the enabled message. On error it
        /// shows the server's message and leaves the flag unchanged.
        /// </summary>
        private void HandleSetStopperResponse(Error error, SuccessModel model)
        {
            if (!error.hasError)
            {
                SetStopper(true, GameString.GetString(Message.Common_msg.OPTION_STOPPER_ENABLED));
                return;
            }

            gameUI.ShowAlertDialog(error.message, () => {});
        }

        private void HandleResetStopperResponse(Error error, SuccessModel model)
        {
            if (!error.hasError)
            {
                SetStopper(false, GameString.GetString(Message.Common_msg.OPTION_STOPPER_DISABLED));
                return;
            }

            gameUI.ShowAlertDialog(error.message, () => {});
        }

        /// <summary>
        /// Updates the shared setting, then marks the view model dirty so the panel redraws the
        /// toggle, then shows the confirmation dialog.
        /// </summary>
        private void SetStopper(bool stopperEnabled, string message)
        {
            settings.enableStopper = stopperEnabled;
            m_viewModel.SetDirty();
            gameUI.ShowAlertDialog(message, () => {});
        }

        private void OnSecurity()
        {
            // Security is switched through a sub-state rather than a direct request:
            // SecurityOnState when it is off, SecurityOffState when it is on.
            if (!settings.enableSecurity)
            {
                this.LState<SetUpState>().Enter<SecurityOnState>();
                return;
            }

            this.LState<SetUpState>().Enter<SecurityOffState>();
        }

        private void OnSerial()
        {
            // The serial page closes back into SetUpState and then asks for the notice count,
            // passing 3 and 0 to RequestWithRetry. Only a successful reply overwrites the login
            // user's notice value.
            Enter<WebViewState>(setup: state => 
                state.Initialize(page:    new SerialCode(), 
                                 onClose: () =>
                                 {
                                     Enter<SetUpState>();
                                     //通期ストアシリアルを入力後にお知らせ数をリクエストする
                                     new PresentCount().RequestWithRetry<NoticeModel>((error,model)=>
                                         {
                                             if(!error.hasError)
                                             {
                                                 manager.loginUserModel.notice = model.notice;
                                             }
                                         },
                                     3,
                                     0);
                                 }));
        }

        private void OnTermsOfService()
        {
            ShowWebView(page: new TermsOfService());
        }

        private void OnPrivacyPolicy()
        {
            // Opened in the device's external browser rather than the in-app web view used for the
            // other legal pages.
            string url = "https://company.example/app/privacypolicy/game/ja.html";
            Application.OpenURL(url);
        }

        private void OnGoldTos()
        {
            ShowWebView(page: new GoldTOS());
        }

        private void OnComTrans()
        {
            ShowWebView(page: new CommercialTransactions());
        }

        private void OnPayment()
        {
            ShowWebView(page: new FundSettlement());
        }

        private void OnLicense()
        {
            ShowWebView(page: new License());
        }

        private void OnInquiry()
        {
            ShowWebView(page: new Inquiry());
        }

        private void OnGoldSummary()
        {
            ShowWebView(page: new GoldSummary());
        }

        private void OnGachaRule()
        {
            ShowWebView(page: new GachaRule());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Every page shown from here enters SetUpState again when it is closed.
        /// </summary>
        private void ShowWebView(IWebPage page)
        {
            Enter<WebViewState>(setup: state => state.Initialize(page: page, onClose: () => { Enter<SetUpState>(); }));
        }

        /// <summary>
        /// Public hook that refreshes the panel from the current models.
        /// </summary>
        public void SetDirty()
        {
            m_viewModel.SetDirty();
        }
        #endregion

    }
}

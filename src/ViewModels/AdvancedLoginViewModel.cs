/*
 * Google-aware login form: isGoogleAccount is fixed at construction, isAndroid is read from Native
 * on each access, and the chosen Google account is written to the login info.
 */
using UnityEngine;
using President.Models;

namespace President.ViewModels
{
    public class AdvancedLoginViewModel : GoogleAccountsViewModel
    {
        public Command OnForgotPassword;

        public bool isGoogleAccount { get; private set; }
        public bool isAndroid
        {
            get { return Native.isAndroid; }
        }

        public AdvancedLoginViewModel(RegistrationInfo info, bool isGoogleAccount)
            : base(info)
        {
            this.isGoogleAccount = isGoogleAccount;
        }

        protected override void UpdateAccount(GoogleAccount account)
        {
            // Only a GoogleLoginAccountInfo receives the account. With any other info a selection
            // just changes the email that the base class shows.
            GoogleLoginAccountInfo info = m_info as GoogleLoginAccountInfo;
            if (info != null)
            {
                info.account = account;
            }
        }
    }
}

/*
 * Picks a Google account for registration: each time the base class settles on an account,
 * including the first one during its constructor, the override stores it on the
 * RegisterGoogleAccountInfo given to the constructor.
 */
using President.Models;

namespace President.ViewModels
{
    public class AdvancedGoogleRegistrationViewModel : GoogleAccountsViewModel
    {
        public AdvancedGoogleRegistrationViewModel(RegistrationInfo info)
            :base(info)
        {
        }

        protected override void UpdateAccount(GoogleAccount account)
        {
            RegisterGoogleAccountInfo info = m_info as RegisterGoogleAccountInfo;
            info.account = account;
        }
    }
}

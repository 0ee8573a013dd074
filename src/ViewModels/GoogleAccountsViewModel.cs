/*
 * Lists the device's Google accounts from Native and tracks the chosen one. The constructor takes
 * the first account if any, sets email and calls the virtual UpdateAccount so subclasses can
 * record it. With no accounts, email is empty. OnSelectAccount repeats this for the user's choice
 * and closes the list.
 */
using President.Models;
using System.Collections.Generic;

namespace President.ViewModels
{
    public class GoogleAccountsViewModel : AdvancedRegistrationViewModel
    {
        private bool m_accountListOpened;

        private GoogleAccount[] m_accounts;

        public GoogleAccountsViewModel(RegistrationInfo info)
            : base(info)
        {
            m_accounts = Native.Instance.getGoogleAccounts();
            if (m_accounts != null && m_accounts.Length > 0)
            {
                GoogleAccount account = m_accounts[0];
                email = account.name;
                // This virtual call runs inside the base constructor, so an override executes
                // before the subclass constructor body. It can use m_info, set by
                // AdvancedRegistrationViewModel, but not fields set later.
                UpdateAccount(account);
            }
            else
            {
                email = string.Empty;
            }
        }

        /// <summary>
        /// The iterator body runs only when enumerated, and each enumeration builds new row view
        /// models.
        /// </summary>
        public IEnumerable<ViewModel> googleAccounts
        {
            get
            {
                // Re-queries on every enumeration and replaces m_accounts, so accountListOpened
                // follows the latest result; a null result yields no items.
                m_accounts = Native.Instance.getGoogleAccounts();
                if (m_accounts == null)
                {
                    yield break;
                }
                foreach (var account in m_accounts)
                {
                    yield return new GoogleAccountViewModel(account, this);
                }
            }
        }

        public bool accountListOpened
        {
            get
            {
                // With zero or one account the list never reports open, even after
                // OnOpenAccountList. For example, a single account still gives false.
                if (m_accounts == null || m_accounts.Length <= 1)
                {
                    return false;
                }

                return m_accountListOpened;
            }
        }

        public string email { get; private set; }

        protected void OnOpenAccountList()
        {
            m_accountListOpened = true;
            SetDirty();
        }

        protected void OnCloseAccountList()
        {
            m_accountListOpened = false;
            SetDirty();
        }

        protected void OnSelectAccount(object account)
        {
            // An argument that is not a GoogleAccount leaves email and the recorded account
            // unchanged, but the list is still closed.
            GoogleAccount googleAccount = account as GoogleAccount;
            if (googleAccount != null)
            {
                email = googleAccount.name;
                UpdateAccount(googleAccount);
            }
            m_accountListOpened = false;
            SetDirty();
        }

        protected virtual void UpdateAccount(GoogleAccount account)
        {
        }
    }
}

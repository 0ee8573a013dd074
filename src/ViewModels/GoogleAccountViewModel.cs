/*
 * Wraps one GoogleAccount as a list row that exposes its name as email. googleAccounts creates one
 * per account with the list as parent.
 */
using UnityEngine;

namespace President.ViewModels
{
    class GoogleAccountViewModel : ViewModel
    {
        public GoogleAccountViewModel(GoogleAccount account, ViewModel parent)
            : base(parent)
        {
            this.account = account;
        }

        public GoogleAccount account { get; private set; }
        public string email
        {
            get { return account.name; }
        }
    }
}

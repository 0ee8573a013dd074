/*
 * Adds current-password entry to the registration form. Its handler casts m_info to
 * AccountChangePasswordInfo, which holds because the constructor only accepts that type. Every
 * other input is handled by the base class.
 */
using President.Models;

namespace President.ViewModels
{
    public class ChangePasswordViewModel : AdvancedRegistrationViewModel
    {
        public CommandWithArg OnInputCurrentPassword;

        public ChangePasswordViewModel(AccountChangePasswordInfo info)
            : base(info)
        {
            OnInputCurrentPassword += _OnInputCurrentPassword;
        }

        private void _OnInputCurrentPassword(object _input)
        {
            ((AccountChangePasswordInfo)m_info).currentPassword = (string)_input;
        }
    }
}

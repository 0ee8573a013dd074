/*
 * Three event commands for a login-method choice screen; the class itself raises none of them.
 */
using UnityEngine;

namespace President.ViewModels
{
    public class AdvancedLoginSelectViewModel : BasicViewModel
    {
        public event Command OnPresident;
        public event Command OnGoogle;
        public event Command OnForgotPassword;
    }
}

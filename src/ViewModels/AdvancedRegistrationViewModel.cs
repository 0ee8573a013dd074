/*
 * Collects registration form input into the shared RegistrationInfo m_info. The constructor
 * attaches a private handler to each input command, and each handler casts its argument to string
 * and stores it in the matching field. Subclasses reuse m_info and add their own handlers to these
 * same delegates.
 */
using President.Models;

namespace President.ViewModels
{
    public class AdvancedRegistrationViewModel : BasicViewModel
    {
        public Command OnOk;

        public CommandWithArg OnInputEmail;
        public CommandWithArg OnInputPassword;
        public CommandWithArg OnInputPasswordConfirm;
        public CommandWithArg OnInputSecretAnswer;

        public CommandWithArg OnSelectQuestion;

        protected RegistrationInfo m_info;

        public AdvancedRegistrationViewModel(RegistrationInfo info)
        {
            m_info = info;

            // The command fields are still null here, so each += makes the private handler the
            // first in its delegate, ahead of any handler a subclass adds later.
            OnInputEmail += _OnInputEmail;
            OnInputPassword += _OnInputPassword;
            OnInputPasswordConfirm += _OnInputPasswordConfirm;
            OnInputSecretAnswer += _OnInputSecretAnswer;
            OnSelectQuestion += _OnSelectQuestion;
        }

        private void _OnInputEmail(object _mail)
        {
            m_info.mail = (string)_mail;
        }

        private void _OnInputPassword(object _password)
        {
            m_info.password = (string)_password;
        }

        private void _OnInputPasswordConfirm(object _password)
        {
            m_info.passwordConfirm = (string)_password; 
        }

        private void _OnInputSecretAnswer(object _answer)
        {
            m_info.secretAnswer = (string)_answer;
        }

        protected void _OnSelectQuestion(object arg)
        {
            // Only question selection calls SetDirty, since secretQuestion is derived from
            // secretQuestionType. For example, "2" sets type 2, while a non-numeric string throws
            // FormatException before anything is stored.
            m_info.secretQuestionType = int.Parse((string)arg);
            SetDirty();
        }

        public string secretQuestion
        {
            get { return m_info.secretQuestion; } 
        }
    }
}

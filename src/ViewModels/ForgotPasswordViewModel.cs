/*
 * Forgot-password form over ForgotAccountInfo that records name, rank, account type and the base
 * registration fields. It tracks separate open flags for the question list and the account-type
 * list.
 */
using Message;
using President.Models;
using System.Text;

namespace President.ViewModels
{
    public class ForgotPasswordViewModel : AdvancedRegistrationViewModel
    {
        public bool questionOpened { get; private set; }
        public CommandWithArg OnInputName;
        public CommandWithArg OnInputRank;
        public CommandWithArg OnSelectAccountType;

        public bool accountTypeOpened { get; private set; }
        public int accountType
        {
            get { return ((ForgotAccountInfo)m_info).accountType; }
        }

        public string accountTypeName
        {
            get
            {
                // Only type 1 maps to the email label; any other value, including 0 or an unknown
                // number, shows the Google label.
                if(accountType == 1)
                {
                    return GameString.GetString(Common_msg.ACCOUNT_TYPE_EMAIL);
                }
                else
                {
                    return GameString.GetString(Common_msg.ACCOUNT_TYPE_GOOGLE);
                }
            }
        }

        public ForgotPasswordViewModel(ForgotAccountInfo info)
            : base(info)
        {
            OnInputName += _OnInputName;
            OnInputRank += _OnInputRank;
            // Runs after the base _OnSelectQuestion, so the question type is stored before the
            // list is closed.
            OnSelectQuestion += _OnSelectQuestion;
            OnSelectAccountType += _OnSelectAccountType;
            // Set after the base constructor has run, so a new form defaults to the email account
            // type.
            info.accountType = 1;
        }

        protected void OnOpenQuestionList()
        {
            questionOpened = true;
            SetDirty();
        }

        protected void OnCloseQuestionList()
        {
            questionOpened = false;
            SetDirty();
        }

        protected void OnOpenAccountTypeList()
        {
            accountTypeOpened = true;
            SetDirty();
        }

        protected void OnCloseAccountTypeList()
        {
            accountTypeOpened = false;
            SetDirty();
        }

        private void _OnSelectQuestion(object _q)
        {
            questionOpened = false;
            SetDirty();
        }

        private void _OnSelectAccountType(object _type)
        {
            // The list flag is cleared before parsing, so a non-numeric argument throws
            // FormatException after the list is already marked closed but before SetDirty. For
            // example, "2" sets type 2, which accountTypeName shows as Google.
            accountTypeOpened = false;
            ((ForgotAccountInfo)m_info).accountType = int.Parse((string)_type);
            SetDirty();
        }

        private void _OnInputName(object _name)
        {
            ((ForgotAccountInfo)m_info).userName = (string)_name;
        }

        private void _OnInputRank(object _rank)
        {
            ((ForgotAccountInfo)m_info).rank = (string)_rank;
        }
    }
}

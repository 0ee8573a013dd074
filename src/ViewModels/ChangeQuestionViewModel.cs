using President.Models;

namespace President.ViewModels
{
    /// <summary>
    /// Adds an open or closed flag for the secret-question list. Opening and closing the list both
    /// call SetDirty.
    /// </summary>
    public class ChangeQuestionViewModel : AdvancedRegistrationViewModel
    {
        public bool questionListOpened { get; private set; }
        public ChangeQuestionViewModel(AccountChangeQuestionInfo info)
            : base(info)
        {
            // Added after the base handler, so a selection first stores the question type and then
            // closes the list. If the base int.Parse throws, the list stays open.
            OnSelectQuestion += __OnSelectQuestion;
        }

        protected void OnOpenQuestionList()
        {
            questionListOpened = true;
            SetDirty();
        }

        protected void OnCloseQuestionList()
        {
            questionListOpened = false;
            SetDirty();
        }

        protected void __OnSelectQuestion(object value)
        {
            questionListOpened = false;
            SetDirty();
        }
    }
}

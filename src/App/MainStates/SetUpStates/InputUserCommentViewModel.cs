/*
 * Adds nothing; all behaviour comes from BasicViewModel.
 */
using Message;
using President.ViewModels;

namespace President.App.MainStates.SetUpStates
{
    public class InputUserCommentViewModel : BasicViewModel
    {
    }
}

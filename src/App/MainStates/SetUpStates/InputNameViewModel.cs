/*
 * Adds nothing; all behaviour comes from BasicViewModel.
 */
using President.ViewModels;

namespace President.App.MainStates.SetUpStates
{
    public class InputNameViewModel : BasicViewModel
    {
    }
}


/*
 * Holds the OK command and two argument-taking commands that receive the password and confirmation
 * input.
 */
namespace President.ViewModels
{
	public class SecurityViewModel : BasicViewModel
	{
		public Command OnOk;

		public CommandWithArg OnInputPassword;

		public CommandWithArg OnInputConfirmPassword;
	}
}

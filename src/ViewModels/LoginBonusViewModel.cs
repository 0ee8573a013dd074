using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The login bonus screen: the bonus days of this round and the day reached.
	/// </summary>
	public class LoginBonusViewModel : ViewModel
	{
		public LoginBonusViewModel(LoginBonusModel model)
		{
			LoginBonusModel = model;
		}

		public LoginBonusModel LoginBonusModel { get; private set; }
	}
}

using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The player's own profile: name and comment, each with a command that opens its editor.
	/// </summary>
	public class MyProfileViewModel : BasicViewModel
	{
		public Command OnChangeName = () => { };
		public Command OnChangeComment = () => { };

		private UserModel m_user;

		public MyProfileViewModel(UserModel user)
		{
			m_user = user;
		}

		public string name
		{
			get { return m_user.name; }
		}

		public string comment
		{
			get { return m_user.comment; }
		}
	}
}

using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// A player with a ranking: rank, points and name.
	/// </summary>
	public class UserPlayerViewModel : ViewModel
	{
		private UserRankModel m_model;

		public UserPlayerViewModel(UserRankModel model)
		{
			m_model = model;
		}

		public UserRankModel model { get { return m_model; } }

		public int rank { get { return m_model.rank; } }

		public int point { get { return m_model.point; } }

		public string name { get { return m_model.user != null ? m_model.user.name : string.Empty; } }
	}
}

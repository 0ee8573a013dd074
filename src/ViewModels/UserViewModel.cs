using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// One user in a list (friends, rankings): name, id and whether the user follows the player.
	/// Users known only by id and name (ranking entries) count as not related.
	/// </summary>
	public class UserViewModel : ViewModel, IHasCompatibleVersion
	{
		private class Unrelated : IUserRelationshipModel
		{
			private IMinimumUserModel m_user;

			public Unrelated(IMinimumUserModel user)
			{
				m_user = user;
			}

			public int id { get { return m_user.id; } }
			public string name { get { return m_user.name; } }
			public bool follow { get { return false; } }
			public bool follower { get { return false; } }
			public string region { get { return string.Empty; } }
			public int areaId { get { return 0; } }
		}

		public UserViewModel(IMinimumUserModel user)
		{
			model = user as IUserRelationshipModel ?? new Unrelated(user);
		}

		public IUserRelationshipModel model { get; private set; }

		public int userId { get { return model.id; } }

		public string name { get { return model.name; } }

		public bool isFollow { get { return model.follow; } }

		public bool isFollower { get { return model.follower; } }

		/// <summary>
		/// The user's version of the application; a user who does not tell counts as current.
		/// </summary>
		public int compatibleVersion
		{
			get
			{
				var versioned = model as IHasCompatibleVersion;
				return versioned != null ? versioned.compatibleVersion : App.Env.compatibilityVersion;
			}
		}
	}
}

using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Reloads the actions of the city room the player is in.
	/// </summary>
	[EntryPoint("/social/reload-action")]
	public class ReloadSocialAction : ReloadAction
	{
		[PostParam("userId")]
		protected int m_userId;

		public ReloadSocialAction(int version, UserModel self) : base(version)
		{
			m_userId = self.id;
		}
	}
}

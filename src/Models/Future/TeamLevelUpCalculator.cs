
/*
 * Per-user post-step: each time its next event is requested, it levels up the user's team if the
 * team is unlocked and CanLevelUp returns non-null.
 */
namespace President.Models.Future
{
	public class TeamLevelUpCalculator : PostProcessor, IProxyableCalculator
	{
		private UserModel m_user;

		public TeamLevelUpCalculator()
		{
		}

		public virtual void Setup(UserModel user)
		{
			m_user = user;
		}

		protected override void PostProcess()
		{
			if (m_user.GetTeam().IsLocked()) return;

			if (m_user.GetTeam().CanLevelUp() != null)
			{
				m_user.TryLevelUp(m_user.GetTeam());
			}
		}
	}
}

/*
 * After each evaluation, ranks all users by current population, largest first. The comparison puts
 * y before x, which reverses the order.
 */
using System;

namespace President.Models.Future
{
	public class RankCalculator : PostProcessor
	{
		public static readonly Comparison<UserModel> comparison = (x, y) => y.population.currentPeople.CompareTo(x.population.currentPeople);

		private Session m_session;

		public RankCalculator(Session session)
		{
			m_session = session;
		}

		protected override void PostProcess()
		{
			m_session.allUsers.GetRanked(comparison);
		}
	}
}

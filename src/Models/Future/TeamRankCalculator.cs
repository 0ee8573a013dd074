/*
 * After each evaluation, ranks all teams by current population, largest first. The comparison puts
 * y before x, which reverses the order.
 */
using System;

namespace President.Models.Future
{
	public class TeamRankCalculator : PostProcessor
	{
		public static readonly Comparison<TeamModel> comparison = (x, y) => TeamModel.GetCurrentPeople(y).CompareTo(TeamModel.GetCurrentPeople(x));

		private Session m_session;

		public TeamRankCalculator(Session session)
		{
			m_session = session;
		}

		protected override void PostProcess()
		{
			m_session.allTeams.GetRanked(comparison);
		}
	}
}

/*
 * Decides when the session ends. If alreadyFinished is set, it finishes at once via Finish(false).
 * If every head building belongs to one team, it triggers the team finish at once. Otherwise it
 * waits until areaSetting.endAt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

namespace President.Models.Future
{
	public class TeamFinishSessionCalculator : Takable<Session>
	{
		private Session m_session;

		public TeamFinishSessionCalculator(Session session)
		{
			m_session = session;
		}

		protected override void Take(Session context)
		{
			if (m_session.alreadyFinished)
			{
				context.Finish(false);
			}
			else
			{
				context.user.FinishInTeam(context);
			}
		}

		protected override Event GetNextEvent()
		{
			if (m_session.isFinished)
				return Never;
			if (m_session.alreadyFinished)
			{
				return new Event(TimeProvider.time, m_session);
			}
			// Distinct team ids of head-building owners. A count of 1 means one team holds every
			// head, while an empty set falls through to endAt.
			var s = new HashSet<int>(m_session.buildings.heads.GetAll().Select(x => x.user.GetTeamId()));
			if (m_session.user.IsLocked()) return Never;
			if (s.Count == 1)
			{
				return new Event(TimeProvider.time, m_session);
			}
			else
			{
				return new Event(m_session.areaSetting.endAt, m_session);
			}
		}
	}
}

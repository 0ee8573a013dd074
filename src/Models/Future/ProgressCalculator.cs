/*
 * Moves the session user's team progress forward every progressDuration, counted from
 * lastProgressAt. A finished session, a zero duration or a locked user disables it.
 */
using System;

namespace President.Models.Future
{
	public class ProgressCalculator : Takable<Session>
	{
		private Session m_session;

		public ProgressCalculator(Session session)
		{
			m_session = session;
		}

		protected override void Take(Session context)
		{
			context.user.ProgressInTeam(context);
		}

		protected override Event GetNextEvent()
		{
			if (Session.current.isFinished)
				return Never;
			if (Session.current.isReadyForFinish)
				return Never;

			var duration = m_session.areaSetting.progressDuration;
			if (duration == TimeSpan.Zero)
				return Never;
			if (m_session.user.IsLocked())
				return Never;

			return  new Event(m_session.lastProgressAt + duration, m_session);
		}
	}
}

/*
 * Ends the planning phase. Once a preparing session is past startAt plus its planning time, it
 * yields an immediate event whose Take calls FinishPreparing.
 */
using System;

namespace President.Models.Future
{
	public class PrepareCalculator : Takable<Session>
	{
		private Session m_session;

		public PrepareCalculator(Session session)
		{
			m_session = session;
			Duration = session.areaSetting.planningTime;
		}

		/// <summary>
		/// Static, so it is shared by all instances and holds the planning time of the most
		/// recently constructed calculator.
		/// </summary>
		public static TimeSpan Duration
		{
			get;
			private set;
		}

		protected override void Take(Session session)
		{
			session.FinishPreparing();
		}

		protected override Event GetNextEvent()
		{
			if (Session.current.isFinished)
				return Never;
			if (Session.current.isReadyForFinish)
				return Never;
			if (m_session.isPreparing)
			{
				if (TimeProvider.time > m_session.areaSetting.startAt + Duration)
				{
					return new Event(TimeProvider.time, m_session);
				}
				return Never;
			}

			return Never;
		}
	}
}

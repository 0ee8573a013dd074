/*
 * Delivers each chance event that has instructions once, emitting them on the session's own user
 * at its startAt. m_used records delivered events so they are not scheduled again.
 */
namespace President.Models.Future
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ChanceEventCalculator : Takable<ChanceEvent>
	{
		Session m_session;

		public ChanceEventCalculator(Session session) {
			m_session = session;
		}

		HashSet<ChanceEvent> m_used = new HashSet<ChanceEvent>();

		protected override void Take(ChanceEvent evt) {
			m_used.Add(evt);
			m_session.self.Emit(UserModel.EventType.INSTRUCTIONS, evt.instructions);
		}

		protected override Event GetNextEvent() {
            var now = TimeProvider.time;
			// Events whose start lies 10 seconds or more in the past are skipped.
			var targets = m_session.chanceEvents.Where(x => x.instructions != null).Where(x => !m_used.Contains(x)).Where(x => x.startAt + TimeSpan.FromSeconds(10) > now);
			var chanceEvent = targets.MinOrDefault(x => x.startAt);
			if (chanceEvent == null) return Never;
			return new Event(chanceEvent.startAt, chanceEvent);
		}
	}
}

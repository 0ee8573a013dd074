/*
 * Schedules the automatic cancellation of in-progress missions that have a deadline: GetNextEvent
 * picks the earliest expiry, and Take cancels that mission once its time arrives.
 */
using System;
using System.Linq;

namespace President.Models.Future {
    public class DailyMissionCalculator : Takable<MissionModel> {
        private Session m_session;

        public DailyMissionCalculator(Session session) {
            m_session = session;
        }

        protected override Event GetNextEvent() {
            var deadlineMissions = m_session.missions.GetInProgress().Where(m => m.hasDeadLine);
            // Starting at DateTime.MaxValue lets any real deadline be earlier; if no mission
            // replaces it, Never is returned.
            var mission = new Event(DateTime.MaxValue);

            foreach(var m in deadlineMissions.ToList()) {
                if(mission.at > m.expireAt) {
                    mission = new Event(m.expireAt, m);
                }
            }

            return mission.at == DateTime.MaxValue ? Never : mission;
        }

        protected override void Take(MissionModel context) {
            m_session.missions.Cancel(context);
            Session.current.user.SetDirty(false);
        }
    }
}

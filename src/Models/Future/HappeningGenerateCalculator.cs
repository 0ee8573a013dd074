/*
 * Turns reserved happenings into live ones, taking the earliest unlocked reservation at its start
 * time. Monster reservations go straight to monster creation. Other reservations choose a building
 * from the reservation's seed. They are cancelled when no building is chosen or the session-wide
 * limit is reached; otherwise the building's owner either prevents the happening or starts it as
 * trouble.
 */
using UnityEngine;
using President.Models.Defs;
using System;
using System.Linq;

namespace President.Models.Future
{
    public class HappeningGenerateCalculator : Takable<HappeningReservedModel>
    {
        private Session m_session;

        public HappeningGenerateCalculator(Session session)
        {
            m_session = session;
        }

        protected override Event GetNextEvent()
        {
            HappeningReservedModel nextHappening = m_session.reservedHappenings
                .Where(x => !x.IsLocked())
                .MinOrDefault(x => x.startedAt);
            if (nextHappening != null)
            {
                // Clamping to now keeps an overdue reservation from being scheduled in the past.
                DateTime time = TimeProvider.time < nextHappening.startedAt ? nextHappening.startedAt : TimeProvider.time;
                return new Event(time, nextHappening);
            }
            return Never;
        }

        protected override void Take(HappeningReservedModel model)
        {
            var building = HappeningDef.ChooseHappening(m_session, model.happening.happeningDef, m_session.self, model.randSeed, null, false);
            if (model.happening.happeningDef.type != HappeningType.MONSTER)
            {
                if (building == null || CanTakeHappeningWithLimit())
                {
                    m_session.user.CancelHappening(model);
                }
                else
                {
                    var user = building.user.GetValue(m_session);

                    if (building.InPreventionHappening(model.happening.happeningDef.type))
                    {
                        user.PreventionHappening(model);
                    }
                    else
                    {
                        user.StartTrouble(building, model);
                    }
                    // Offline sessions add one to citylog for each started or prevented happening.
                    if (m_session.isOffline)
                    {
                        user.citylog += 1;
                    }
                }
            }
            else
            {
                m_session.user.MonsterCreate(model);
            }
        }

        public bool CanTakeHappeningWithLimit()
        {
            Session session = m_session;
            // The limit is the ceiling of the summed area of buildings with a non-zero user id
            // times the coefficient, capped at happeningMaxNum. For example, area 25 with
            // coefficient 0.1 gives 3, so a fourth reservation is cancelled while 3 building
            // happenings are active.
            int area = session.buildings.Where(x => x.user.id != 0).Select(x => x.GetArea().Count).Sum();
            int limit = Mathf.CeilToInt(area * session.happeningCoefficient);
            limit = ((limit <= session.happeningMaxNum) ? limit : session.happeningMaxNum);
            return session.happenings.buildingHappenings.Count >= limit;
        }
    }
}

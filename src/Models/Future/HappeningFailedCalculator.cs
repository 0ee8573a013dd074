/*
 * Schedules fire happenings to fail once a constant lock reports finished for the user, picking
 * the unlocked fire building whose happening ends first.
 */
using System.Linq;
using President.Models.Defs;

namespace President.Models.Future
{
    public class HappeningFailedCalculator : ProxyableCalculator<BuildingModel>
    {
        public HappeningFailedCalculator()
        {
        }

        protected override Event GetNextEvent()
        {
            // Until this lock is finished for the user, no failure is scheduled, whatever fire
            // happenings exist.
            if (!President.Models.Defs.ConstantsDef.Instance.happeningFailedLock.IsFinish(m_user))
            {
                return Never;
            }

            // The deadline is startedAt plus duration, so a fire started at minute 0 with a
            // 30-minute duration fails at minute 30.
            BuildingModel building = m_user.buildings.happeningBuildings[m_user]
                .Where(x => x.happening.def is President.Models.Defs.FireHappeningDef)
                .Where(x => !x.IsLocked())
                .MinOrDefault(x => x.happening.startedAt + x.happening.param.duration)
                ;

            if (building != null)
            {
                return new Event(building.happening.startedAt + building.happening.param.duration, building);
            }

            return Never;
        }

        protected override void Take(BuildingModel building)
        {
            m_user.FailHappening(building);
        }
    }
}

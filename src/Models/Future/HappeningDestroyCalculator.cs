/*
 * Finds the current session's earliest unlocked attacking move happening and, at its
 * finishDestroyAt time, passes it to the user's MonsterDestroyEnd.
 */
using System.Linq;

namespace President.Models.Future
{
    public class HappeningDestroyCalculator : ProxyableCalculator<MoveHappeningModel>
    {
        public HappeningDestroyCalculator()
        {
        }

        protected override Event GetNextEvent()
        {
            // Non-attacking move happenings are filtered out here because HappeningMoveCalculator
            // schedules them by nextMovedAt.
            MoveHappeningModel nextHappening = Session.current.happenings
                .OfType<MoveHappeningModel>()
                .Where(x => x.isAttack && !x.IsLocked())
                .MinOrDefault(x => x.finishDestroyAt);

            // Null means no unlocked attacking move happening exists.
            if (nextHappening == null)
            {
                return Never;
            }

            return new Event(nextHappening.finishDestroyAt, nextHappening);
        }

        protected override void Take(MoveHappeningModel happening)
        {
            m_user.MonsterDestroyEnd(happening);
        }
    }
}

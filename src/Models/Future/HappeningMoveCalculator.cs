/*
 * Schedules movement of non-attacking move happenings in the current session, passing the unlocked
 * one with the earliest nextMovedAt to the user's MonsterMove.
 */
using System.Linq;

namespace President.Models.Future
{
    public class HappeningMoveCalculator : ProxyableCalculator<MoveHappeningModel>
    {
        public HappeningMoveCalculator()
        {
        }

        protected override Event GetNextEvent()
        {
            // Attacking happenings are excluded here because HappeningDestroyCalculator schedules
            // them by their destroy time.
            MoveHappeningModel nextHappening = Session.current.happenings
                .OfType<MoveHappeningModel>()
                .Where(x => !x.isAttack && !x.IsLocked())
                .MinOrDefault(x => x.nextMovedAt);
            if (nextHappening == null)
            {
                return Never;
            }

            return new Event(nextHappening.nextMovedAt, nextHappening);
        }

        protected override void Take(MoveHappeningModel happening)
        {
            m_user.MonsterMove(happening);
        }
    }
}

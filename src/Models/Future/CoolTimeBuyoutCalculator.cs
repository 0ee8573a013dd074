/*
 * Gives the time of the next buyout-cooldown event for m_user, or Never when there is none. The
 * class is marked obsolete, and Take does nothing.
 */
using System;
using System.Linq;

namespace President.Models.Future
{
    [Obsolete]
    public class CoolTimeBuyoutCalculator : ProxyableCalculator<BuyoutBuildingModel>
    {
        protected override void Take(BuyoutBuildingModel context)
        {
        }

        protected override Event GetNextEvent()
        {
            // The candidates are unlocked, finished buyouts whose branch building belongs to
            // m_user; the one with the earliest coolTime is taken.
            var at = Session.current.buyouts.Where(x => !x.IsLocked() && x.isFinish)
                .Where(x => x.branchHash.GetValue(m_user.buildings).user.Equals(m_user))
                .MinOrDefault(x => x.coolTime);

            if(at != null)
            {
                // A cooldown already in the past is reported at the current time, so the event is
                // never scheduled before now.
                var time = (TimeProvider.time > at.coolTime) ? TimeProvider.time : at.coolTime;
                return new Event(time, at);
            }

            return Never;
        }
    }
}

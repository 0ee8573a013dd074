/*
 * Completes the current user's unlocked, unfinished buyouts that end before the area's endAt. A
 * buyout whose branch lacks enough resource is scheduled at once. Otherwise the earliest
 * completedAt is used, clamped to now.
 */
namespace President.Models.Future
{
    using System;
    using System.Linq;

    public class BuildingBuyoutCalculator : ProxyableCalculator<BuyoutBuildingModel>
	{
		protected override void Take(BuyoutBuildingModel context) {
			var branch = context.GetBranch(m_user.buildings);
			// A buyout with no branch counts as succeeded; with a branch, success follows
			// hasEnoughResource.
			var buyoutSucceed = branch != null ? branch.hasEnoughResource : true;
			m_user.BuyoutComplete(context, buyoutSucceed);
		}

		protected override Event GetNextEvent() {
			var buildings = this.m_user.buildings;
			var o = Session.current.buyouts.Where(x => !x.IsLocked() && !x.isFinish && this.m_user.IsSameUser(x.GetUser(buildings)))
				.Where(x => x.completedAt < Session.current.areaSetting.endAt);

			// ToArray snapshots the filtered buyouts before the loop.
			foreach (var buyout in o.ToArray()) {
				var branch = buyout.GetBranch(this.m_user.buildings);
				if (branch == null || branch.hasEnoughResource) continue;

				return new Event(TimeProvider.time, buyout);
			}

			{
				var buyout = o.MinOrDefault(x => x.completedAt);

				if (buyout != null) {
					var time = TimeProvider.time < buyout.completedAt ? buyout.completedAt : TimeProvider.time;
					return new Event(time, buyout);
				}
			}

			return Never;
		}
	}
}

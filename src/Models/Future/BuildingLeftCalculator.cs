/*
 * Schedules the user's completable, unlocked incomplete buildings to be left once leftBuildingTime
 * has passed after completableAt, earliest first. Take passes the building to LeftBuilding.
 */
namespace President.Models.Future
{
    using System;
    using System.Linq;
    using UnityEngine;

    public class BuildingLeftCalculator : ProxyableCalculator<BuildingModel>
	{
		protected override void Take(BuildingModel context) {
			if (context != null) {
				m_user.LeftBuilding(context);
			}
		}

		protected override Event GetNextEvent() {
			var model = m_user.buildings.incompleteBuildings[m_user].Where(x => !x.IsLocked() && x.isCompletable).MinOrDefault(x => x.completableAt);
			if (model != null) {
				var leftAt = model.completableAt + Session.current.areaSetting.leftBuildingTime;
				// If that moment has already passed, the event fires now.
				var time = TimeProvider.time < leftAt ? leftAt : TimeProvider.time;
				return new Event(time, model);
			}

			return Never;
		}
	}
}

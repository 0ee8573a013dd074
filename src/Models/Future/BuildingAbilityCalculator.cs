/*
 * Completes building abilities in order of completedAt. GetNextEvent finds the earliest unlocked
 * ability across all ability buildings and schedules its owner; Take finishes that building's
 * earliest unlocked ability through FinishAbility.
 */
namespace President.Models.Future
{
    using System;
    using System.Linq;
    using UnityEngine;

    public class BuildingAbilityCalculator : ProxyableCalculator<BuildingModel>
	{
		protected override void Take(BuildingModel context) {
			var ability = context.abilities.Where(x => !x.IsLocked()).MinOrDefault(x => x.completedAt);
			m_user.FinishAbility(context, ability);
		}

		protected override Event GetNextEvent() {
			var buildings = this.m_user.buildings.abilitiedBuildings.GetAll().Where(x => x.abilities != null);
            var minAbility = buildings.SelectMany(x => x.abilities).Where(x => !x.IsLocked()).MinOrDefault(x => x.completedAt);
			var building = buildings.Where(x => x.abilities.Any(y => y == minAbility)).FirstOrDefault();
			if (building != null) {
				// An overdue completion is clamped to the current time rather than scheduled in
				// the past.
				var time = minAbility.completedAt < TimeProvider.time ? TimeProvider.time : minAbility.completedAt;
				return new Event(time, building);
			}
			return Never;
		}
	}
}

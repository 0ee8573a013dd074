/*
 * Triggers mine buildings when an enemy attacker stands on them. GetNextEvent looks for an
 * unlocked attacker on an available, unlocked mine building owned by another user or team, and
 * schedules it for the current time. Take damages the enemy attackers within the building's area,
 * expanded by the mine's range.
 */
using System;
using System.Linq;
using President.Models.Skills.Passive;

namespace President.Models.Future {
    public class DefenderMineCalculator : ProxyableCalculator<BuildingModel> {
        protected Session currentSession { get { return Session.current; } }

        protected override void Take(BuildingModel context) {
            var owner = context.user.GetValue(currentSession);
            var param = context.mineSkillParam;
            var area = context.GetArea().GetExpandedArea(param.range);
            var attackers = currentSession.attackers
                .Where(x => area.Contains(x.gridPos))
                .Where(x => !x.owner.IsSameUserOrTeam(context.user));
            owner.ExplodeMine(context, attackers, param.damage);
        }

        protected override Event GetNextEvent() {
            var buildings = currentSession.buildings;
            var result = Session.current.attackers
                .Unlocked()
                .Select(x => STuple.Create(x, x.GetBuildingAtCurrent(buildings)))
                .Where(x => x.second != null && x.second.available)
                .Where(x => !x.first.owner.IsSameUserOrTeam(x.second.user))
                .Where(x => x.second.IsMineBuilding())
                .Select(x => x.second)
                .Unlocked();
            var building = result.FirstOrDefault();

            if(building != null) {
                return new Event(TimeProvider.time, building);
            }
            else {
                return Never;
            }
        }
    }
}

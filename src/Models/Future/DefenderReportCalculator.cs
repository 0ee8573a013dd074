/*
 * Lets a building report an enemy attacker standing on it to a defense building. GetNextEvent
 * pairs each available, unlocked building that an enemy attacker occupies and that can report that
 * attacker's def with its report target. It schedules the first pair for now, and Take passes the
 * pair to the building owner's ReportDefenseBuilding.
 */
using System;
using System.Linq;
using President.Models.Skills.Passive;

namespace President.Models.Future {
    public class DefenderReportCalculator : ProxyableCalculator<CTuple<BuildingModel, BuildingModel>> {

        protected Session currentSession { get { return Session.current; } }

        protected override void Take(CTuple<BuildingModel, BuildingModel> _context) {
            var targetBuilding = _context.first;
            var owner = targetBuilding.user.GetValue(currentSession);
            var building = _context.second;
            owner.ReportDefenseBuilding(targetBuilding, building);
        }

        protected override Event GetNextEvent() {
            var buildings = currentSession.buildings;
            var result = Session.current.attackers
                .Unlocked()
                .Select(x => STuple.Create(x, x.GetBuildingAtCurrent(buildings)))
                .Where(x => x.second != null && x.second.available)
                .Where(x => !x.first.owner.IsSameUserOrTeam(x.second.user))
                .Where(x => x.second.CanReportToDefenseBuilding(x.first.def))
                .Select(x => x.second)
                .Unlocked()
                .Select(x => CTuple.Create(x, x.GetReportDefenseBuilding()))
                .Where(x => x.second != null);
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

/*
 * Creates defender units from defensive buildings. GetTargetBuildings gathers buildings that can
 * start defending against attackers ready to hit a target. It also adds producing defense
 * buildings that can make another defender while any attacker matches their defense type.
 * GetNextEvent schedules the building with the earliest nextCreatableDefenderAt, and Take spawns a
 * defender from every candidate sharing that exact time. A per-frame cache avoids repeating the
 * query, and Take clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Skills.Passive;

namespace President.Models.Future {
    public class DefenderCreateCalculator : ProxyableCalculator<BuildingModel> {
        int lastGetEventFrame = -1;

        Event cachedEvent = null;

        protected Session currentSession { get { return Session.current; } }

        protected override void Take(BuildingModel context) {
            // Matching on equal time batches buildings that became ready together, so two
            // buildings with identical times each get one defender in the same Take.
            var buildings = GetTargetBuildings()
                .Where(x => x.nextCreatableDefenderAt == context.nextCreatableDefenderAt);
            // ToArray fixes the candidate list before defenders are put, since the query is lazy
            // and reads session state.
            foreach(var target in buildings.ToArray()) {
                if(target.IsLocked()) continue;
                var attacker = GetTargetAttacker(target);
                var user = target.user.GetValue(currentSession);
                // A null result from GetNextAttacker means no defender is put for this building.
                var param = target.GetDefenseSkillParam().GetNextAttacker(target.createDefenderCount);
                if(param != null) {
                    user.PutDefender(param.def, param.level, target.pos, attacker, target);
                }
            }

            cachedEvent = null;
        }
    
        /// <summary>
        /// Returns the first non-defender attacker that is not owned by the building's user or team
        /// and whose defense type the building can counter, or null.
        /// </summary>
        private AttackerModel GetTargetAttacker(BuildingModel context) {
            var user = context.user.GetValue(currentSession);
            return currentSession.attackers
                .Where(a => !a.IsDefender)
                .Where(a => !a.owner.IsSameUserOrTeam(context.user))
                .Where(a => context.CanDefense(a.def.defenseType))
                .FirstOrDefault();
        }

        private IEnumerable<BuildingModel> GetTargetBuildings() {
            var buildings = currentSession.buildings;
            var attackers = currentSession.attackers;
            var result1 = attackers
                .Unlocked()
                .Where(x => x.GetTargetBuilding(buildings) != null)
                .Where(x => x.IsReadyForAttack(currentSession))
                .SelectMany(x => x.GetTargetBuilding(buildings).GetDefensibleBuildings(x.def))
                .Unlocked()
                .Where(x => x.canStartCreateDefender);

            var result2 = buildings
                .producingDefenseBuildings
                .GetAll()
                .Unlocked()
                .Where(x => x.canCreateNextDefender)
                .Where(x => attackers.Any(a => x.CanDefense(a.def.defenseType)));

            return result1.Concat(result2);
        }

        protected override Event GetNextEvent() {
            if(lastGetEventFrame == UnityEngine.Time.frameCount && cachedEvent != null) {
                return cachedEvent;
            }
            lastGetEventFrame = UnityEngine.Time.frameCount;
            cachedEvent = null;

            var building = GetTargetBuildings().MinOrDefault(x => x.nextCreatableDefenderAt);
        
            Event result;
            if(building != null) {
                // The time is clamped to now, so an overdue building fires immediately instead of
                // in the past.
                var at = DateTimeUtil.Max(TimeProvider.time, building.nextCreatableDefenderAt);
                result = new Event(at, building);
            }
            else {
                result = Never;
            }

            cachedEvent = result;
            return result;
        }
    }
}

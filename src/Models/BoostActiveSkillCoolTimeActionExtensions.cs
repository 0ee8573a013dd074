/*
 * Creates and runs the active-skill boost actions, and decides which buildings a cool-time boost
 * may reach. Both factory methods build the action, pass it to UserActionExecutions.Execute and
 * return that same instance. Target selection differs by mode: solo play starts from the user's
 * active-skill buildings, while team multiplay starts from team buildings and must check
 * HasActiveSkill itself. Both paths skip other cool-time boosters and buildings whose skill is
 * already invocable, and keep only buildings inside the booster's effect area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Skills;

namespace President.Models
{
    static class BoostActiveSkillCoolTimeActionExtensions
    {
        public static BoostActiveSkillCoolTimeAction GetBoostActiveSkillCoolTimeActiveSkill(this IHasUserExecutor user, BuildingModel building)
        {
            var action = new BoostActiveSkillCoolTimeAction(building);

            UserActionExecutions.Execute(user, action);

            return action;
        }

        public static BoostActiveSkillCoolTimePartialAction GetBoostActiveSkillCoolTimePartialActiveSkill(this IHasUserExecutor user, BuildingModel building)
        {
            var action = new BoostActiveSkillCoolTimePartialAction(building);

            UserActionExecutions.Execute(user, action);

            return action;
        }

        public static IEnumerable<BuildingModel> GetBoostActiveSkillTargetBuilding(this UserModel user, BuildingModel model)
        {
            // The chain ends in ToList, so the caller gets a fixed snapshot that later changes to
            // the building collections do not alter.
            if (!Session.current.isTeamMulti)
            {
                return user.buildings.activeSkillBuildings[user]
                    .Where(x => !(x.activeSkill is BoostActiveSkillCoolTime))
                    .Where(x => !x.CanInvokeActiveSkill())
                    .Where(x => model.GetEffectArea().IsCollided(x.GetArea()))
                    .ToList();
            }
            else
            {
                // Team buildings are not pre-filtered to active-skill holders, which is why
                // HasActiveSkill is checked here and not in the solo branch.
                return user.buildings.teamBuildings[user]
                    .Where(x => x.HasActiveSkill())
                    .Where(x => !(x.activeSkill is BoostActiveSkillCoolTime))
                    .Where(x => !x.CanInvokeActiveSkill())
                    .Where(x => model.GetEffectArea().IsCollided(x.GetArea()))
                    .ToList();
            }
        }
    }
}

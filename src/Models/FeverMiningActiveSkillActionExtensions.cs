/*
 * Extension that wraps a new FeverMiningActiveSkillAction for the caster and target in
 * UserActionExecutions.Execute and returns its result.
 */
using UnityEngine;

namespace President.Models
{
    // Extension
    internal static class FeverMiningActiveSkillActionExtensions
    {
        public static FeverMiningActiveSkillAction FeverMining(this IHasUserExecutor user, BuildingModel building, BuildingModel target)
        {
            return UserActionExecutions
                   .Execute<FeverMiningActiveSkillAction>(user, new FeverMiningActiveSkillAction(building, target));
        }
    }
}

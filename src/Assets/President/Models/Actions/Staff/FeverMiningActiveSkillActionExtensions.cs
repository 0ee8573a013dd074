/*
 * Runs the fever-mining skill on the caller's side: it empties the casting building's SP, adds its
 * skill point cost to the team, then asks the channel to boost the target mine for the skill's
 * configured time.
 */
using President.Models;
using President.Models.Skills;
using System;

namespace Assets.President.Models.Actions.Staff
{
    public static class FeverMiningActiveSkillActionExtensions
    {
        public static void FeverMining(this UserModel user, BuildingModel building, BuildingModel targetBuilding)
        {
            building.AddSP(-building.maxSP);
            user.teamStatus.AddSkillPoint((int)building.skillPointCost);

            var skill = building.GetSkill();
            // The building's skill must be a FeverMiningActiveSkill, since the as-cast gives null
            // for any other skill type.
            var param = (skill as FeverMiningActiveSkill).skillParam;

            GameSettings.channel.BoostMine(user, (UInt32)targetBuilding.id, (UInt32)param.time.TotalSeconds);
        }
    }
}

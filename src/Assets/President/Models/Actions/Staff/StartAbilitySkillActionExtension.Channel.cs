/*
 * Applies two staff active skills through the game channel. Each first empties the casting
 * building's SP and adds its skill point cost to the team status. It then reads that skill's
 * parameters and sends one request: a product-generation ability boost on the casting building
 * itself, or a multi-ability start carrying the building's player, id and def.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;
using System;

namespace Assets.President.Models.Actions.Staff
{
    public static class StartAbilitySkillActionExtension
    {
        public static void BoostGenerateProductSkillAction(this UserModel user, BuildingModel building)
        {

            building.AddSP(-building.maxSP);
            user.teamStatus.AddSkillPoint((int)building.skillPointCost);


            var skill = building.GetSkill();
            var param = (skill as BoostGenerateProductActiveSkill).skillParam;

            var targetBuilding = building;
            var targetAbility = BuildingAbilityDef.AbilityType.INCREASE_PRODUCT_GENERATED_ITEM;
            var value = param.value;
            // The duration is sent as whole seconds because the cast to UInt32 truncates: for
            // example, 90.7 seconds becomes 90.
            var time = param.time.Value;
            // Fever state is read at cast time and passed to the channel together with the
            // building's team.
            var isFever = building.hasFeverEffect;
            GameSettings.channel.StartCtAbility(user, (UInt32)targetBuilding.id, targetAbility, value, (UInt32)time.TotalSeconds, isFever, building.teamId);
        }

        public static void CreateSmogSkillAction(this UserModel user, BuildingModel building)
        {

            building.AddSP(-building.maxSP);
            user.teamStatus.AddSkillPoint((int)building.skillPointCost);


            var skill = building.GetSkill();
            var param = (skill as CreateSmogActiveSkill).skillParam;

            GameSettings.channel.StartMultiAbility(user, building.playerId, building.id, building.def, param.time.Value);
        }
    }
}

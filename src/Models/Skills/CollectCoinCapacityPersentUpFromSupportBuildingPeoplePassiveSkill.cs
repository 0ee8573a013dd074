/*
 * Pairs the supporting-building-people multiplier with PercentUp under the coin-capacity percent
 * skill type. Callers through IChangeParamPassiveSkill get a rate scaled by the people in matching
 * supporting buildings.
 */
using UnityEngine;

using President.Models.Defs;
using President.Models.Skills.Passive;

namespace President.Models.Skills
{
    [SubClass(PassiveSkillType.COLLECT_COIN_CAPACITY_PERSENT_UP_FROM_SUUPORT_PEOPLE)]
    public class CollectCoinCapacityPersentUpFromSupportBuildingPeoplePassiveSkill : MultipleFromSupportBuildingPeoplePassiveSkill<PercentUp>, IChangeParamPassiveSkill, ICoinCapacityPassiveSkill
    {
        public CollectCoinCapacityPersentUpFromSupportBuildingPeoplePassiveSkill()
        {
        }

        //インターフェイス群
        int IChangeParamPassiveSkill.GetRate(BuildingModel self)
        {
            // Forwards to the public base GetRate, since the explicit method adds nothing of its
            // own.
            return this.GetRate(self);
        }

        int IChangeParamPassiveSkill.GetValue(BuildingModel self)
        {
            return this.GetValue(self);
        }
    }
}

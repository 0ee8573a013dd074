/*
 * Pairs the people multiplier with ValueUp under the coin-capacity value skill type. The interface
 * methods forward to the base, so the flat bonus grows with the population of matching supporting
 * buildings.
 */
using UnityEngine;

using President.Models.Defs;
using President.Models.Skills.Passive;

namespace President.Models.Skills
{
    [SubClass(PassiveSkillType.COLLECT_COIN_CAPACITY_UP_FROM_SUUPORT_PEOPLE)]
    public class CollectCoinCapacityValueUpFromSupportBuildingPeoplePassiveSkill : MultipleFromSupportBuildingPeoplePassiveSkill<ValueUp>, IChangeParamPassiveSkill, ICoinCapacityPassiveSkill
    {
        public CollectCoinCapacityValueUpFromSupportBuildingPeoplePassiveSkill()
        {
        }

        //インターフェイス群
        int IChangeParamPassiveSkill.GetRate(BuildingModel self)
        {
            return this.GetRate(self);
        }

        int IChangeParamPassiveSkill.GetValue(BuildingModel self)
        {
            // Forwards to the base GetValue, which is the ValueUp amount times the people
            // multiple.
            return this.GetValue(self);
        }
    }
}

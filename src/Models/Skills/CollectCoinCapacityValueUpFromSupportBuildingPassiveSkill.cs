/*
 * Pairs the area multiplier with ValueUp under the coin-capacity value skill type.
 * IChangeParamPassiveSkill calls go to the base methods, which scale a flat amount by the area of
 * matching supporting buildings.
 */
using UnityEngine;

using President.Models.Defs;
using President.Models.Skills.Passive;

namespace President.Models.Skills
{
    [SubClass(PassiveSkillType.COLLECT_COIN_CAPACITY_UP_FROM_SUUPORT_BUILDING)]
    public class CollectCoinCapacityValueUpFromSupportBuildingPassiveSkill : MultipleFromSupportBuildingAreaPassiveSkill<ValueUp>, IChangeParamPassiveSkill, ICoinCapacityPassiveSkill
    {
        public CollectCoinCapacityValueUpFromSupportBuildingPassiveSkill()
        {
        }

        //インターフェイス群
        int IChangeParamPassiveSkill.GetRate(BuildingModel self)
        {
            return this.GetRate(self);
        }

        int IChangeParamPassiveSkill.GetValue(BuildingModel self)
        {
            // Forwards to the base GetValue, which multiplies the ValueUp amount by the area
            // multiple.
            return this.GetValue(self);
        }
    }
}

/*
 * Pairs the area multiplier with PercentUp and marks the skill as an IItemPassiveSkill. The
 * explicit IChangeParamPassiveSkill methods forward to the base GetRate and GetValue.
 */
using UnityEngine;

using President.Models.Defs;
using President.Models.Skills.Passive;

namespace President.Models.Skills
{
    [SubClass(PassiveSkillType.COLLECT_ITEM_PERSENT_UP_FROM_SUPPORT_BUILDING)]
    public class ItemCapacityPersentUpFromSupportBuildingPassiveSkill : MultipleFromSupportBuildingAreaPassiveSkill<PercentUp>, IChangeParamPassiveSkill, IItemPassiveSkill
    {
        public ItemCapacityPersentUpFromSupportBuildingPassiveSkill()
        {
        }

        //インターフェイス群
        int IChangeParamPassiveSkill.GetRate(BuildingModel self)
        {
            // Forwards to the base GetRate, so the percentage grows with the matching supporting
            // area.
            return this.GetRate(self);
        }

        int IChangeParamPassiveSkill.GetValue(BuildingModel self)
        {
            return this.GetValue(self);
        }
    }
}

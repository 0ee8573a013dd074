/*
 * Pairs the area multiplier with ValueUp for the item count skill type. The explicit
 * IChangeParamPassiveSkill methods forward to the base GetRate and GetValue.
 */
using UnityEngine;

using President.Models.Defs;
using President.Models.Skills.Passive;

namespace President.Models.Skills
{
   [SubClass(PassiveSkillType.COLLECT_ITEM_COUNT_UP_FROM_SUPPORT_BUILDING)]
    public class ItemCapacityValueUpFromSupportBuildingPassiveSkill : MultipleFromSupportBuildingAreaPassiveSkill<ValueUp>, IChangeParamPassiveSkill, IItemPassiveSkill
    {
        public ItemCapacityValueUpFromSupportBuildingPassiveSkill()
        {
        }

        //インターフェイス群
        int IChangeParamPassiveSkill.GetRate(BuildingModel self)
        {
            return this.GetRate(self);
        }

        int IChangeParamPassiveSkill.GetValue(BuildingModel self)
        {
            // Forwards to the base GetValue, which is the ValueUp amount times the area multiple.
            return this.GetValue(self);
        }
    }
}

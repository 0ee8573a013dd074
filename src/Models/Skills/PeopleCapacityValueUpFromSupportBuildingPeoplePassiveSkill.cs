using UnityEngine;

using President.Models.Defs;
using President.Models.Skills.Passive;

namespace President.Models.Skills
{
    /// <summary>
    /// Flat increase to people capacity, with steps counted from the population of supporting
    /// buildings. The interface members forward to the inherited GetRate and GetValue.
    /// </summary>
    [SubClass(PassiveSkillType.PEOPLE_CAPACITY_UP_FROM_SUPPORT_PEOPLE)]
    public class PeopleCapacityValueUpFromSupportBuildingPeoplePassiveSkill : MultipleFromSupportBuildingPeoplePassiveSkill<ValueUp>, IChangeParamPassiveSkill, IPeopleCapacityPassiveSkill
    {
        public PeopleCapacityValueUpFromSupportBuildingPeoplePassiveSkill()
        {
        }

        //インターフェイス群
        int IChangeParamPassiveSkill.GetRate(BuildingModel self)
        {
           return this.GetRate(self);
        }

        int IChangeParamPassiveSkill.GetValue(BuildingModel self)
        {
            return this.GetValue(self);
        }
    }
}

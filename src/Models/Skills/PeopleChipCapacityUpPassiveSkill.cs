/*
 * People-capacity skill using the ValueUp parameter kind, tagged with the capacity-up type.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.PEOPLE_CAPACITY_UP),StaticSerializable]
	public class PeopleChipCapacityUpPassiveSkill : PeopleCapacityParamPassiveSkill<ValueUp>
	{
	}
}

/*
 * People-capacity skill using the PercentUp parameter kind, tagged with the percent-up type.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.PEOPLE_CAPACITY_PERCENT_UP),StaticSerializable]
	public class PeopleCapacityUpPassiveSkill : PeopleCapacityParamPassiveSkill<PercentUp>
	{
	}
}

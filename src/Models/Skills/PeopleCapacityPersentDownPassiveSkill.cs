/*
 * People-capacity skill using the PercentDown parameter kind, with no members of its own.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.PEOPLE_CAPACITY_PERCENT_DOWN),StaticSerializable]
	public class PeopleCapacityPersentDownPassiveSkill : PeopleCapacityParamPassiveSkill<PercentDown>
	{
	}
}

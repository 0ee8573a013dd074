/*
 * People-capacity skill using the ValueDown parameter kind; its constructor only calls the base
 * constructor.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.PEOPLE_CAPACITY_DOWN),StaticSerializable]
	public class PeopleCapacityDownPassiveSkill : PeopleCapacityParamPassiveSkill<ValueDown>
	{
		public PeopleCapacityDownPassiveSkill():base()
		{
		}
	}
}

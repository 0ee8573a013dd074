/*
 * Item skill using the ValueDown parameter kind, with no members of its own.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.COLLECT_ITEM_COUNT_DOWN),StaticSerializable]
	public class CollectItemCountDownPassiveSkill : ItemPassiveSkill<ValueDown>
	{
	}
}

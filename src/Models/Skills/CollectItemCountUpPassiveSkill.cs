/*
 * Item skill using the ValueUp parameter kind, with no members of its own.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.COLLECT_ITEM_COUNT_UP),StaticSerializable]
	public class CollectItemCountUpPassiveSkill : ItemPassiveSkill<ValueUp>
	{
	}
}

/*
 * Item skill using the PercentUp parameter kind, with no members of its own.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.COLLECT_ITEM_PERSENT_UP),StaticSerializable]
	public class CollectItemPersentUpPassiveSkill : ItemPassiveSkill<PercentUp>
	{
	}
}

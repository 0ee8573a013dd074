/*
 * Item skill using the PercentDown parameter kind; its constructor only calls the base
 * constructor.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.COLLECT_ITEM_PERSENT_DOWN),StaticSerializable]
	public class CollectItemPersentDownPassiveSkill : ItemPassiveSkill<PercentDown>
	{
		public CollectItemPersentDownPassiveSkill() : base()
		{
		}
	}
}

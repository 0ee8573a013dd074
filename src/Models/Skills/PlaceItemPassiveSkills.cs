/*
 * Declares four empty classes for item collection that close PlaceItemPassiveSkill over PercentUp,
 * PercentDown, ValueUp or ValueDown, each bound to its own PassiveSkillType value.
 */
using UnityEngine;
using President.Models.Defs;
using MessagePack;

namespace President.Models.Skills
{	
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_COLLECT_ITEM_PERSENT_UP)]
	[StaticSerializable]
	public class PlaceItemPersentUpPassiveSkill : PlaceItemPassiveSkill<PercentUp>
	{
	}
	
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_COLLECT_ITEM_PERSENT_DOWN)]
	[StaticSerializable]
	public class PlaceItemPersentDownPassiveSkill : PlaceItemPassiveSkill<PercentDown>
	{
	}
	
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_COLLECT_ITEM_COUNT_UP)]
	[StaticSerializable]
	public class PlaceItemUpPassiveSkill : PlaceItemPassiveSkill<ValueUp>
	{
	}
	
	/// <summary>
	/// As in the three classes above, the enum suffix (COUNT_DOWN) matches the type argument
	/// (ValueDown).
	/// </summary>
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_COLLECT_ITEM_COUNT_DOWN)]
	[StaticSerializable]
	public class PlaceItemDownPassiveSkill : PlaceItemPassiveSkill<ValueDown>
	{
	}
}

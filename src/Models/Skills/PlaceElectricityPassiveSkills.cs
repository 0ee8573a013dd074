/*
 * Declares four empty passive-skill classes, each closing PlaceElectricityPassiveSkill over
 * PercentUp, PercentDown, ValueUp or ValueDown and tagged with its matching PassiveSkillType
 * value, so all behaviour comes from the generic base.
 */
using UnityEngine;
using President.Models.Defs;
using MessagePack;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_ENERGY_ELECTRIC_PERSENT_UP)]
	[StaticSerializable]
	public class PlaceElectricPersentUpPassiveSkill : PlaceElectricityPassiveSkill<PercentUp>
	{
	}
	
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_ENERGY_ELECTRIC_PERSENT_DOWN)]
	[StaticSerializable]
	public class PlaceElectricPersentDownPassiveSkill : PlaceElectricityPassiveSkill<PercentDown>
	{
	}
	
	/// <summary>
	/// The COUNT variants use ValueUp and ValueDown where the PERSENT variants use the Percent
	/// types.
	/// </summary>
	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_ENERGY_ELECTRIC_COUNT_UP)]
	[StaticSerializable]
	public class PlaceElectricUpPassiveSkill : PlaceElectricityPassiveSkill<ValueUp>
	{
	}

	[SubClass(PassiveSkillType.PLACE_FIELDTYPE_ENERGY_ELECTRIC_COUNT_DOWN)]
	[StaticSerializable]
	public class PlaceElectricDownPassiveSkill : PlaceElectricityPassiveSkill<ValueDown>
	{
	}
}

/*
 * Reports the skill target type of a building's active skill, or NONE when it has no active skill.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public static class BuildingModelExtentions
	{
		public static SkillTargetType GetSkillTargetType(this BuildingModel building)
		{
			var skill = building.activeSkill;

			if (skill == null) return SkillTargetType.NONE;

			return skill.skillTargetType;
		}
	}
}

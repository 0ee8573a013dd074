/*
 * Contract that reads a rate and a value out of a BuildingPassiveSkill.SkillParam.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	public interface IParamType
	{
		int GetRate (BuildingPassiveSkill.SkillParam param);

		int GetValue (BuildingPassiveSkill.SkillParam param);
	}
}

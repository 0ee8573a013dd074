/*
 * Base passive skill contract: IsEffected takes a self and a target BuildingModel and answers
 * whether the skill applies to that pair.
 */
using UnityEngine;
using President.Models.Defs;
using President.Models.Future;

namespace President.Models.Skills
{
	public interface IBuildingPassiveSkill
	{
		bool IsEffected(BuildingModel self, BuildingModel target);
	}
}

/*
 * Passive skill contract returning a rate and a value, each computed for a given target
 * BuildingModel.
 */
using UnityEngine;

namespace President.Models.Defs
{
	public interface IChangeTrainCapasityPassiveSkill
	{
		int GetRate(BuildingModel target);
		int GetValue(BuildingModel target);
	}
}

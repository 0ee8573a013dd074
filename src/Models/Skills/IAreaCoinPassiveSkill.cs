/*
 * Passive skill that adds coin rate and coin value getters to the IsEffected check of
 * IBuildingPassiveSkill.
 */
using UnityEngine;

namespace President.Models.Skills
{
	public interface IAreaCoinPassiveSkill : IBuildingPassiveSkill
	{
	    int GetCoinRate();
	    int GetCoinValue();
	}
}

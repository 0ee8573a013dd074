/*
 * Passive skill that adds people rate and people value getters to the IsEffected check of
 * IBuildingPassiveSkill.
 */
using UnityEngine;

namespace President.Models.Skills
{
    public interface IAreaPeoplePassiveSkill : IBuildingPassiveSkill
	{
	    int GetPeopleRate();
	    int GetPeopleValue();
	}
}

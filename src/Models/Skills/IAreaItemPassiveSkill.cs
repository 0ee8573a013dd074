/*
 * Passive skill that adds item value and item rate getters to the IsEffected check of
 * IBuildingPassiveSkill.
 */
using UnityEngine;

namespace President.Models.Skills
{
    public interface IAreaItemPassiveSkill : IBuildingPassiveSkill
	{
	    int GetItemValue ();

	    int GetItemRate ();
	}
}

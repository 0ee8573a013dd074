/*
 * Parameter-changing skill marked as a people-capacity skill, adding no behavior of its own.
 */
using UnityEngine;

namespace President.Models.Skills
{
	public class PeopleCapacityParamPassiveSkill<T>: ChangeParamPassiveSkill<T>, IPeopleCapacityPassiveSkill where T: struct, IParamType
	{
	}
}

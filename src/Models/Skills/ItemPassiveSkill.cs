/*
 * Parameter-changing skill over a struct parameter kind, also marked as an item skill.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	public class ItemPassiveSkill<T> : ChangeParamPassiveSkill<T> ,IItemPassiveSkill where T : struct , IParamType
	{
	}
}

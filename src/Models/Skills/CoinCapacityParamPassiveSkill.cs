/*
 * Parameter-changing skill limited to target buildings whose definition collects coins.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	public class CoinCapacityParamPassiveSkill<T>: ChangeParamPassiveSkill<T>, ICoinCapacityPassiveSkill where T: struct, IParamType
	{
		public override bool IsEffected (BuildingModel self, BuildingModel target)
		{
			// Both checks must pass; if the base check fails, the collect type is not read.
			return base.IsEffected (self, target) && target.def.collectType == BuildingDef.CollectType.COIN;
		}
	}
}

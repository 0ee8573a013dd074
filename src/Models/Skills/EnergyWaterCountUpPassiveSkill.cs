/*
 * Raises water energy by the rounded parameter value alone; baseWater plays no part, so value 5
 * gives 5.
 */
using UnityEngine;

using President.Models.Defs;



namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// エネルギーを変化させる
	// </summary>
	[SubClass (PassiveSkillType.ENERGY_WATER_COUNT_UP)]
	public class EnergyWaterCountUpPassiveSkill : EnergyWaterPassiveSkill
	{
		public override int GetEffectWaterValue(int baseWater)
		{
			return Mathf.RoundToInt((float)skillParam.value);
		}
	}
}

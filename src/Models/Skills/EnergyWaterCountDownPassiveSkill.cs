/*
 * Lowers water energy by a flat amount: the parameter value is rounded and negated, ignoring
 * baseWater, so value 5 gives -5.
 */
using UnityEngine;


using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// エネルギーを変化させる
	// </summary>
	[SubClass (PassiveSkillType.ENERGY_WATER_COUNT_DOWN)]
	public class EnergyWaterCountDownPassiveSkill : EnergyWaterPassiveSkill
	{
		public override int GetEffectWaterValue(int baseWater)
		{
			return -Mathf.RoundToInt((float)skillParam.value);
		}
	}
}

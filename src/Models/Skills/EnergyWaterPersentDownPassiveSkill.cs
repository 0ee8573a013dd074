/*
 * Lowers water energy by value percent of baseWater, rounded then negated: baseWater 80 with value
 * 25 gives 20, returned as -20.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// 水エネルギーを変化させる
	// </summary>
	[SubClass (PassiveSkillType.ENERGY_WATER_PERSENT_DOWN)]
	public class EnergyWaterPersentDownPassiveSkill : EnergyWaterPassiveSkill
	{
		public override int GetEffectWaterValue(int baseWater)
		{
			return -Mathf.RoundToInt(baseWater * skillParam.value / 100f);
		}
	}
}

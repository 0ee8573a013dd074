/*
 * Raises water energy by value percent of baseWater, rounded: baseWater 30 with value 15 gives
 * 4.5, which rounds to the even 4.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// 水エネルギーを変化させる
	// </summary>
	[SubClass (PassiveSkillType.ENERGY_WATER_PERSENT_UP)]
	public class EnergyWaterPersentUpPassiveSkill : EnergyWaterPassiveSkill
	{
		public override int GetEffectWaterValue(int baseWater)
		{
			return Mathf.RoundToInt(baseWater * skillParam.value / 100f);
		}

	}
}

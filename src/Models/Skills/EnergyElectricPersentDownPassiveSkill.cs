/*
 * Lowers electric energy by a percentage of basePower: basePower 250 with value 10 gives
 * 250*10/100 = 25, returned as -25.
 */
using UnityEngine;

using President.Models.Defs;



namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// エネルギーを変化させる
	// </summary>
	[SubClass (PassiveSkillType.ENERGY_ELECTRIC_PERSENT_DOWN)]
	public class EnergyElectricPersentDownPassiveSkill : EnergyElectricPassiveSkill
	{
		public override int GetEffectElectricValue(int basePower)
		{
			return -Mathf.RoundToInt(basePower * skillParam.value / 100f);
		}
	}
}

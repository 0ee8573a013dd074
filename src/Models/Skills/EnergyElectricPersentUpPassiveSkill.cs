/*
 * Raises electric energy by value percent of basePower, rounded: basePower 45 with value 10 gives
 * 4.5, which Mathf.RoundToInt sends to the even 4.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// エネルギーを変化させる
	// </summary>
	[SubClass (PassiveSkillType.ENERGY_ELECTRIC_PERSENT_UP)]
	public class EnergyElectricPersentUpPassiveSkill : EnergyElectricPassiveSkill
	{
		public override int GetEffectElectricValue(int basePower)
		{
			return Mathf.RoundToInt(basePower * skillParam.value / 100f);
		}
	}
}

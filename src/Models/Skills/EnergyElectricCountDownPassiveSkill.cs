/*
 * Lowers electric energy by a flat amount: the parameter value is rounded and negated, so value 3
 * gives -3 whatever basePower is.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// エネルギーを変化させる
	// </summary>
	[SubClass (PassiveSkillType.ENERGY_ELECTRIC_COUNT_DOWN)]
	public class EnergyElectricCountDownPassiveSkill : EnergyElectricPassiveSkill
	{
		public override int GetEffectElectricValue(int basePower)
		{
			return -Mathf.RoundToInt((float)skillParam.value);
		}
	}
}

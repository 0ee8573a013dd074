/*
 * Raises electric energy by a flat amount, the parameter value rounded to an int; basePower is
 * ignored, so value 3 gives 3.
 */
using UnityEngine;

using President.Models.Defs;



namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// エネルギーを変化させる
	// </summary>
	[SubClass(PassiveSkillType.ENERGY_ELECTRIC_COUNT_UP)]
	public class EnergyElectricCountUpPassiveSkill : EnergyElectricPassiveSkill
	{
		public override int GetEffectElectricValue(int basePower)
		{
			return Mathf.RoundToInt((float)skillParam.value);
		}
	}
}

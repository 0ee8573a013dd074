/*
 * Passive skill that adds electricity value and electricity rate getters to the IsEffected check
 * of IBuildingPassiveSkill.
 */
using UnityEngine;

namespace President.Models.Skills
{
    /// <summary>
    /// 電力供給範囲スキルインターフェイス
    /// </summary>
	public interface IAreaElectricityPassiveSkill : IBuildingPassiveSkill
	{
        int GetElectricityValue();
        int GetElectricityRate();
	}
}

/*
 * Passive skill that adds water value and water rate getters to the IsEffected check of
 * IBuildingPassiveSkill.
 */
using UnityEngine;

namespace President.Models.Skills
{
	/// <summary>
	/// 水供給範囲スキルインターフェイス
	/// </summary>
	public interface IAreaWaterPassiveSkill: IBuildingPassiveSkill
	{
		int GetWaterValue ();
		int GetWaterRate ();
	}
}

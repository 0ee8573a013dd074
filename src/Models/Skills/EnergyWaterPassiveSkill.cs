/*
 * Base for skills that change water energy: keeps the serialized skill parameter, and subclasses
 * override GetEffectWaterValue, which returns 0 when not overridden.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// 水エネルギーを変化させる
	// </summary>
	public abstract class EnergyWaterPassiveSkill : BuildingPassiveSkill
	{
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;

		public override SkillParam	skillParam{ get { return m_skillParam; } }


		public virtual int GetEffectWaterValue(int baseWater)
		{
			return 0;
		}
	}
}

/*
 * Base for skills that change electric energy: holds the serialized skill parameter, and
 * subclasses override GetEffectElectricValue, which otherwise adds 0.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// エネルギーを変化させる
	// </summary>
	public abstract class EnergyElectricPassiveSkill : BuildingPassiveSkill
	{
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;

		public override SkillParam	skillParam{ get { return m_skillParam; } }
	
		public virtual int GetEffectElectricValue(int basePower)
		{
			return 0;
		}
	}
}

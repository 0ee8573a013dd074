/*
 * Abstract base that stores a serialized skill parameter and exposes it through the skillParam
 * override, with no effect logic of its own.
 */
using UnityEngine;

using President.Models.Defs;



namespace President.Models.Skills
{
	// <summary>
	// 波及範囲を表す、パッシブスキル
	// </summary>
	public abstract class ImpactareaPeoplePassiveSkill : BuildingPassiveSkill
	{
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;

		public override SkillParam	skillParam{ get { return m_skillParam; } }
	}

}

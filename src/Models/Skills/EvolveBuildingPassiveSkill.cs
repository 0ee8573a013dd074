/*
 * Passive skill tagged EVOLVE_BUILDING that only carries a serialized skill parameter, exposed
 * through skillParam, with no calculation of its own.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills
{
	// <summary>
	// 建設物の進化先を出る
	// </summary>
	[SubClass (PassiveSkillType.EVOLVE_BUILDING)]
	public class EvolveBuildingPassiveSkill : BuildingPassiveSkill
	{
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;

		public override SkillParam	skillParam{ get { return m_skillParam; } }

	}

}

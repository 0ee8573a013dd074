/*
 * Passive skill whose parameter carries a HappeningType: the serialized HappeningSkillParam
 * extends SkillParam with that one extra field.
 */
using UnityEngine;

using President.Models.Defs;


namespace President.Models.Skills.Passive
{
	// <summary>
	// パッシブスキル
	// イベント発生を防ぐ
	// </summary>
	[SubClass(PassiveSkillType.HAPPENING_PREVENTION)]
	public class HappeningPreventionPassiveSkill : BuildingPassiveSkill 
	{
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		new protected HappeningSkillParam m_skillParam;

		/// <summary>
		/// Returned under the base SkillParam type, so code that needs happeningType has to cast
		/// back to HappeningSkillParam.
		/// </summary>
		public override SkillParam	skillParam{ get { return m_skillParam; } }

		public class HappeningSkillParam : SkillParam
		{
			//イベント部分
			[SerializableField("happeningType")]
			protected HappeningType m_happeningType;
			public HappeningType happeningType{ get { return m_happeningType; } }
		}

	}

}

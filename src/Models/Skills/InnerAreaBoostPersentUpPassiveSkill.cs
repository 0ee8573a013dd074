/*
 * Holds a building passive skill whose serialized parameter value is offered as an integer boost
 * percentage through the IInnerAreaBoostPassiveSkill interface, read by callers through GetRate.
 */
using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// ブーストの％増加パッシブスキル
	/// </summary>
	[SubClass(PassiveSkillType.INNER_AREA_BOOST_PERSENT_UP)]
	[StaticSerializable]
	public class InnerAreaBoostPersentUpPassiveSkill : BuildingPassiveSkill, IInnerAreaBoostPassiveSkill
	{
		/// <summary>
		/// パッシブスキルのパラメータ。
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected BuildingPassiveSkill.SkillParam m_skillParam = null;

		/// <summary>
		/// パッシブスキルパラメータのアクセサ。
		/// </summary>
		public override SkillParam skillParam
		{
			get { return m_skillParam; }
		}

		/// <summary>
		/// 増加レートを取得する。
		/// </summary>
		/// <returns></returns>
		public int GetRate()
		{
			// The cast truncates toward zero, so a value of 12.7 gives 12; reading before the
			// parameter is deserialized fails because the field starts null.
			return (int)skillParam.value;
		}
	}
}

/*
 * Holds a building passive skill whose serialized parameter value is offered as an integer boost
 * time-shortening rate through the IInnerAreaBoostPassiveSkill interface, read by callers through
 * GetRate.
 */
using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// ブーストの時間短縮のパッシブスキル。
	/// </summary>
	[SubClass(PassiveSkillType.INNER_AREA_BOOST_TIME_RATE_UP)]
	[StaticSerializable]
	public class InnerAreaBoostTimeRateUpPassiveSkill : BuildingPassiveSkill, IInnerAreaBoostPassiveSkill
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
		/// 短縮レートを取得する。
		/// </summary>
		/// <returns></returns>
		public int GetRate()
		{
			// The cast truncates toward zero, so 30.9 gives 30; the field starts null until the
			// parameter is deserialized.
			return (int)skillParam.value;
		}
	}
}

/*
 * Declares the market passive skill type and binds its serialized parameter to the base accessor,
 * adding no behaviour of its own.
 */
using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills.Passive
{
	/// <summary>
	/// 露店に使用するパッシブスキル。
	/// </summary>
	[SubClass(PassiveSkillType.MARKET)]
	[StaticSerializable]
	public class MarketPassiveSkill : BuildingPassiveSkill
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
			// Returns null if the parameter was not deserialized, since the field starts null.
			get { return m_skillParam; }
		}
	}
}

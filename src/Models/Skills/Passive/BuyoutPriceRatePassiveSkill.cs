/*
 * Abstract base for passive skills that hold a serialized skill parameter and expose its value,
 * cast to int, as a percentage change rate subclasses may override.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// バイアウト額倍率パッシブスキル
	/// </summary>
	public abstract class BuyoutPriceRatePassiveSkill : BuildingPassiveSkill {

		/// <summary>
		/// スキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;
		public override SkillParam skillParam { get { return m_skillParam; } }

		/// <summary>
		/// スキルの効果値を取得
		/// </summary>
		/// <returns>変化率％</returns>
		public virtual int GetChangeRate() {
			return (int)skillParam.value;
		}
	}
}

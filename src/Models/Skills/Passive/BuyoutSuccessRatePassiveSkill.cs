/*
 * Abstract base for passive skills that hold a serialized skill parameter and expose its value,
 * cast to int, as a success-rate amount subclasses may override.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// バイアウト成功率パッシブスキル
	/// </summary>
	public abstract class BuyoutSuccessRatePassiveSkill : BuildingPassiveSkill {

		/// <summary>
		/// スキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;
		public override SkillParam skillParam { get { return m_skillParam; } }

		/// <summary>
		/// スキルの効果値を取得
		/// </summary>
		/// <returns>成功率</returns>
		public virtual int GetSuccessRate() {
			return (int)skillParam.value;
		}
	}
}

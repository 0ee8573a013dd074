/*
 * Success-rate skill returning the negated parameter value, e.g. a stored 5 gives -5.
 */
using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 成功率削減パッシブスキル
	/// </summary>
	[SubClass(PassiveSkillType.RANGE_BUYOUT_SUCCESS_RATE_DOWN)]
	[StaticSerializable]
	public class BuyoutSuccessRateDownPassiveSkill : BuyoutSuccessRatePassiveSkill {

		/// <summary>
		/// 成功率を取得
		/// 必ずマイナスを返す
		/// </summary>
		/// <returns>成功率</returns>
		public override int GetSuccessRate() {
			return -(int)skillParam.value;
		}
	}
}

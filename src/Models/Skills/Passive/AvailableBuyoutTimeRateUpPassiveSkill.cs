/*
 * Time-rate skill reporting its change rate as the negated parameter value, so a stored 20 yields
 * -20.
 */
using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 実際に買収する時間の倍率を変化させるパッシブスキル
	/// ステージ上の施設のみ
	/// </summary>
	[SubClass(PassiveSkillType.AVAILABLE_BUYOUT_TIME_RATE_DOWN)]
	public class AvailableBuyoutTimeRateUpPassiveSkill : BuyoutTimeRatePassiveSkill {

		/// <summary>
		/// スキルの効果値を取得
		/// </summary>
		/// <returns>減少させるのでマイナスを返す</returns>
		public override int GetChangeRate() {
			return -(int)skillParam.value;
		}
	}
}

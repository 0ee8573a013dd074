/*
 * Price-rate skill that reports its change rate as the negated parameter value, so a stored 10
 * yields -10.
 */
using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 実際に買収する価格を倍率を変化させるパッシブスキル
	/// ステージ上の施設のみ
	/// </summary>
	[SubClass(PassiveSkillType.AVAILABLE_BUYOUT_PRICE_RATE_DOWN)]
	[StaticSerializable]
	public class AvailableBuyoutPriceRateUpPassiveSkill : BuyoutPriceRatePassiveSkill {

		/// <summary>
		/// スキルの効果値を取得
		/// </summary>
		/// <returns>減少させるのでマイナスを返す</returns>
		public override int GetChangeRate() {
			return -(int)skillParam.value;
		}
	}
}

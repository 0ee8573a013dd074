/*
 * Area time-rate skill whose change rate is the negated parameter value, e.g. 15 gives -15.
 */
using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 範囲内のバイアウト時間を下げるパッシブスキル
	/// </summary>
	[SubClass(PassiveSkillType.AREA_BUYOUT_TIME_RATE_DOWN)]
	public class AreaCollectCoinCapacityPersentDownPassiveSkill : AreaBuyoutTimeRatePassiveSkill {
		
		/// <summary>
		/// スキルの効果値を取得
		/// </summary>
		/// <returns>減少させるのでマイナスを返す</returns>
		public override int GetChangeRate() {
			return -(int)skillParam.value;
		}
	}
}

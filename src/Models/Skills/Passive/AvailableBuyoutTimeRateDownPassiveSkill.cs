using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 実際に買収する時間の倍率を変化させるパッシブスキル
	/// ステージ上の施設のみ
	/// </summary>
	[SubClass(PassiveSkillType.AVAILABLE_BUYOUT_TIME_RATE_UP)]
	public class AvailableBuyoutTimeRateDownPassiveSkill : BuyoutTimeRatePassiveSkill {
	}
}

using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 範囲内のバイアウト時間を上げるパッシブスキル
	/// </summary>
	[SubClass(PassiveSkillType.AREA_BUYOUT_TIME_RATE_UP)]
	public class AreaCollectCoinCapacityPersentUpPassiveSkill : AreaBuyoutTimeRatePassiveSkill {
	}
}

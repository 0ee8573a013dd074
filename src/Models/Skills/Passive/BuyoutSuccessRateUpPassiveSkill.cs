using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 成功率加算パッシブスキル
	/// </summary>
	[SubClass(PassiveSkillType.RANGE_BUYOUT_SUCCESS_RATE_UP)]
	[StaticSerializable]
	public class BuyoutSuccessRateUpPassiveSkill : BuyoutSuccessRatePassiveSkill {
	}
}

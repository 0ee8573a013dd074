using UnityEngine;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 実際に買収する価格を倍率を変化させるパッシブスキル
	/// ステージ上の施設のみ
	/// </summary>
	[SubClass(PassiveSkillType.AVAILABLE_BUYOUT_PRICE_RATE_UP)]
	[StaticSerializable]
	public class BuyoutPriceRateDownPassiveSkill : BuyoutPriceRatePassiveSkill {
	}
}

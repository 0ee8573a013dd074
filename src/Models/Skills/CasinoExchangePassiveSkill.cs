/*
 * Casino passive skill that supplies its own participate-choice label; its Invoke takes the
 * building and leaves it unchanged.
 */
using UnityEngine;

namespace President.Models.Skills {
	/// <summary>
	/// カジノ換金、パッシブスキルはノーマルカジノなどのカジノ全てを対象にする
	/// </summary>
	[SubClass(PassiveSkillType.CASINO_EXCHANGE)]
	[StaticSerializable]
	public class CasinoExchangePassiveSkill : CasinoPassiveSkill {

		/// <summary>
		/// 発動
		/// </summary>
		/// <param name="building"></param>
		public override void Invoke(BuildingModel building) {
		}

		public override string GetParticipateText() {
			return "換金する";
		}
	}
}

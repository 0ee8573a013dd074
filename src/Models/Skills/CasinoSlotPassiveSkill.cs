/*
 * Casino slot skill tagged with the casino-slot type; invoking it on a building changes nothing,
 * and its participation text is a fixed string.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.CASINO_SLOT),StaticSerializable]
	public class CasinoSlotPassiveSkill : CasinoPassiveSkill
	{
		/// <summary>
		/// 発動
		/// </summary>
		public override void Invoke(BuildingModel building)
		{
		}

		public override string GetParticipateText()
		{
			return "参加する";
		}
	}
}

/*
 * Spawns gold UI stars from the character in the given slot with the configured count and, unlike
 * the coin and battle-point versions, no offset.
 */
using UnityEngine;
using President.Models;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[Describe("キャラ/Goldエフェクトを出す")]
	[SubClass(TutorialInstructionType.SHOW_GOLD_EFFECT)]
	public class ShowGoldPointEffectInstruction : TutorialInstruction
	{
		[SerializableField("slot")]
		private int m_slot;

		[SerializableField("count")]
		private int m_count;
		
		public ShowGoldPointEffectInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var chara = controller.GetCharacter(m_slot);

			Singleton<ExpStarController>.Instance.AddGoldUIStar (chara.transform, m_count);
		}
	}
}

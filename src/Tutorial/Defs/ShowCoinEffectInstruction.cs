/*
 * Spawns coin UI stars from the character in the given slot, passing the count and an (x, y, 0)
 * offset. It otherwise matches the battle-point version.
 */
using UnityEngine;
using President.Models;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[Describe("キャラ/コインエフェクトを出す")]
	[SubClass(TutorialInstructionType.SHOW_COIN_EFFECT)]
	public class ShowCoinEffectInstruction : TutorialInstruction
	{
		[SerializableField("slot")]
		private int m_slot;

		[SerializableField("count")]
		private int m_count;
		
		[SerializableField("x")]
		private int m_x;

		[SerializableField("y")]
		private int m_y;

		public ShowCoinEffectInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var chara = controller.GetCharacter(m_slot);

			Singleton<ExpStarController>.Instance.AddCoinUIStar (chara.transform, m_count, new Vector3 (m_x, m_y, 0));
		}
	}
}

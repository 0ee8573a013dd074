/*
 * Has the controller play the fade-out-and-destroy animation for the character in the configured
 * slot, combining removal with the exit effect.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.FADEOUT_DESTROY_PENNY)]
	[Describe("キャラ/フェードアウトさせ削除する(チュートリアル専用)")]
	public class FadeOutDestroyInstruction : TutorialInstruction
	{
		[SerializableField("slot")]
		private int m_slot;

		public FadeOutDestroyInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.FadeoutDestroyAnimate(m_slot);
		}
	}
}

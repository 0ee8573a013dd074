/*
 * Plays the exit animation for the side given by isRight, passing false to the same controller
 * calls that CreateCharacterInstruction drives with true. The character is not destroyed.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.FADEOUT_PENNY)]
	[Describe("キャラ/フェードアウトさせる(チュートリアル専用)")]
	public class FadeOutPennyInstruction : TutorialInstruction
	{
		[SerializableField("isRight"), Optional]
		private bool m_isRight;

		public FadeOutPennyInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			if(m_isRight)
			{
				controller.CharacterAnimateRight(false);
			}
			else
			{
				controller.CharacterAnimate(false);
			}

			}
	}
}

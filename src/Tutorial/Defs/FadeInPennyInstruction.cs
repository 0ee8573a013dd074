/*
 * Creates a character in slot 0 through CreateCharacterInstruction at a fixed position chosen by
 * side. The entry animation comes from that instruction's callback.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.TalkChara;
using President.Tutorial.Defs;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.FADEIN_PENNY)]
	[Describe("キャラ/フェードインさせる(チュートリアル専用)")]
	public class FadeInPennyInstruction : TutorialInstruction
	{
		[SerializableField("isRight"),Optional]
		private bool m_isRight;

		[SerializableField("character"),Optional]
		private MessagePresenter m_character;

		public FadeInPennyInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			// Right side uses x 0.85 and left side uses x -1.25, both with y -1. This produces the
			// same layout every time.
			if(m_isRight)
			{
				new CreateCharacterInstruction(m_character, 0, 0.85f,  -1f, m_isRight).Execute(controller);
			}
			else
			{
				new CreateCharacterInstruction(m_character, 0, -1.25f,  -1f, m_isRight).Execute(controller);
			}

		}
	}
}

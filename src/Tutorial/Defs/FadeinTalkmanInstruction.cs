/*
 * Creates MessagePresenter.TALKMAN in slot 0 at x -0.7, y -1 on the left side by delegating to
 * CreateCharacterInstruction.
 */
using President.Models;
using President.Models.Defs;
using President.Grid;
using President.TalkChara;
using UnityEngine;

namespace President.Tutorial.Defs
{
	[Describe("廃止予定/トークマンをフェードインさせる(チュートリアル専用)")]
	[SubClass(TutorialInstructionType.FADEIN_TALKMAN)]
	public class FadeInTalkmanInstruction : TutorialInstruction
	{
		public FadeInTalkmanInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			//チュートリアル用の固定のチャラを取得 tutorial man
			new CreateCharacterInstruction(MessagePresenter.TALKMAN, 0, -0.7f,  -1f, false).Execute(controller);
		}
	}
}

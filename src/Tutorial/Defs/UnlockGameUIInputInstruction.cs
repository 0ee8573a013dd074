/*
 * Releases the panel-wide global lock taken by LockGameUIInputInstruction, restoring game UI
 * input.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.UNLOCK_GAME_UI_INPUT)]
	[Describe("UI/ゲームUIへの入力をアンロックする")]
	public class UnlockGameUIInputInstruction : TutorialInstruction
	{
		public UnlockGameUIInputInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.lockerControllers.Unlock(PanelBase.GlobalLock);
		}
	}
}

/*
 * Unlocks the game UI through the controller, reversing LockGameUIInstruction.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("UI/ゲームUIをアンロックする")]
	[SubClass(TutorialInstructionType.UNLOCK_GAME_UI)]
	public class UnlockGameUIInstruction : TutorialInstruction
	{
		public UnlockGameUIInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.UnlockGameUI();
		}
	}
}

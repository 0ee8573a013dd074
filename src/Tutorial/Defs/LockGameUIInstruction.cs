/*
 * Locks the game UI through the controller; UnlockGameUIInstruction is its counterpart.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.LOCK_GAME_UI)]
	[Describe("UI/ゲームUIをロックする")]
	public class LockGameUIInstruction : TutorialInstruction
	{
		public LockGameUIInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.LockGameUI();
		}
	}
}

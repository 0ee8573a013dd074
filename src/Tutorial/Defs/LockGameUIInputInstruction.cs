/*
 * Locks the panel-wide global lock through the controller's locker controllers, blocking game UI
 * input until the matching unlock instruction runs.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("UI/ゲームUIへの入力をロックする")]
	[SubClass(TutorialInstructionType.LOCK_GAME_UI_INPUT)]
	public class LockGameUIInputInstruction : TutorialInstruction
	{
		public LockGameUIInputInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.lockerControllers.Lock(PanelBase.GlobalLock);
		}
	}
}

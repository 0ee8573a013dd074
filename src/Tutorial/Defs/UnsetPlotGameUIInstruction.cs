/*
 * Releases the game UI visibility locker taken by SetPlotGameUIInstruction, returning the UI to
 * its usual state.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.UNLOCK_ALL_GAME_UI)]
	[Describe("UI/ゲームUIを普通の状態に戻す")]
	public class UnsetPlotGameUIInstruction : TutorialInstruction
	{
		public UnsetPlotGameUIInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.lockerControllers.Unlock(GameUI.Instance.visibilityLocker);
		}
	}
}

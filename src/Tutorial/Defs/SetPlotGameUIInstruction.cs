/*
 * Locks the game UI's visibility locker through the controller's locker controllers;
 * UnsetPlotGameUIInstruction releases it.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("UI/ゲームUIを完全に隠す")]
	[SubClass(TutorialInstructionType.LOCK_ALL_GAME_UI)]
	public class SetPlotGameUIInstruction : TutorialInstruction
	{
		public SetPlotGameUIInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.lockerControllers.Lock(GameUI.Instance.visibilityLocker);
		}
	}
}

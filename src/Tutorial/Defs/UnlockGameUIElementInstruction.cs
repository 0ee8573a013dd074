/*
 * Unlocks the configured game UI element behaviour through the controller, reversing
 * LockGameUIElementInstruction for that target.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("UI/ゲームUIの特定の要素をアンロックする")]
	[SubClass(TutorialInstructionType.UNLOCK_GAME_UI_ELEMENT)]
	public class UnlockGameUIElementInstruction : TutorialInstruction
	{
		[SerializableField("target")]
		private GameUIElement.Behaviour m_target;
		
		public UnlockGameUIElementInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.UnlockGameUIElement(m_target);
		}
	}
}

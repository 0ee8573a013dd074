/*
 * Locks one game UI element behaviour, the configured target, via the controller;
 * UnlockGameUIElementInstruction undoes it.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.LOCK_GAME_UI_ELEMENT)]
	[Describe("UI/ゲームUIの特定の要素をロックする")]
	public class LockGameUIElementInstruction : TutorialInstruction
	{
		[SerializableField("target")]
		private GameUIElement.Behaviour m_target;
		
		public LockGameUIElementInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.LockGameUIElement(m_target);
		}
	}
}

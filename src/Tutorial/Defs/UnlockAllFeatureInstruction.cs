/*
 * Unlocks every game feature through the controller, undoing LockAllFeatureInstruction.
 */
using UnityEngine;
using President.Models;

namespace President.Tutorial.Defs
{
	[Describe("システム/ゲームの機能/全てアンロックする")]
	[SubClass(TutorialInstructionType.UNLOCK_ALL_FEATURE)]
	public class UnlockAllFeatureInstruction : TutorialInstruction
	{
		public UnlockAllFeatureInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.UnlockAllFeature();
		}
	}
}

/*
 * Tells the tutorial controller to lock every game feature at once; UnlockAllFeatureInstruction
 * reverses it.
 */
using UnityEngine;
using President.Models;

namespace President.Tutorial.Defs
{
	[Describe("システム/ゲームの機能/全てロックする")]
	[SubClass(TutorialInstructionType.LOCK_ALL_FEATURE)]
	public class LockAllFeatureInstruction : TutorialInstruction
	{
		public LockAllFeatureInstruction()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
			controller.LockAllFeature();
		}
	}
}

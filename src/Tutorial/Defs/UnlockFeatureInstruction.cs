/*
 * Unlocks the feature held in the inherited m_feature field, reversing LockFeatureInstruction for
 * that type.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("システム/ゲームの機能/アンロックする")]
	[SubClass(TutorialInstructionType.UNLOCK_FEATURE)]
	public class UnlockFeatureInstruction : FeatureInstruction
	{
		public UnlockFeatureInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			controller.UnlockFeature(m_feature);
		}
	}
}

/*
 * Locks the single feature named by the inherited m_feature field through the controller.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("システム/ゲームの機能/ロックする")]
	[SubClass(TutorialInstructionType.LOCK_FEATURE)]
	public class LockFeatureInstruction : FeatureInstruction
	{
		public LockFeatureInstruction()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
			controller.LockFeature(m_feature);
		}
	}
}

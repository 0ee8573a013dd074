/*
 * Hides the finger pointer that FocusOnFingerPoint shows, by passing false to the same controller
 * call.
 */
using UnityEngine;
using President.Models;
using President.Tweening;
using President.Grid;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.HIDE_FINGER)]
	[Describe("カメラ/HIDE_FINGER")]
	public class HideFingerPoint : TutorialInstruction
	{
		public HideFingerPoint()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
			controller.isFingerShow (false);
		}
	}
}

/*
 * Moves the grid camera to grid cell (24, 24) with a 0.3 value and quadratic ease-out, then tells
 * the controller to show the finger pointer.
 */
using UnityEngine;
using President.Models;
using President.Tweening;
using President.Grid;

namespace President.Tutorial.Defs
{
	[SubClass(TutorialInstructionType.ANIMATE_FINGER)]
	[Describe("カメラ/ANIMATE_FINGER")]
	public class FocusOnFingerPoint : TutorialInstruction
	{
		public FocusOnFingerPoint()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
			SingletonBehaviour<GridCamera>.Instance.MoveToGrid(new Vector2(24,24), 0.3f, Methods.easeOutQuad);

			controller.isFingerShow (true);
		}
	}
}

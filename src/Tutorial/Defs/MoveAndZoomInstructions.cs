/*
 * Starts a camera zoom that loops back and forth with ease-in-out-quad timing; it keeps running
 * until an END_CAMERA step calls StopZoomLoop.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using President.Grid;
	using President.Models;
	using President.ViewModels;
	using President.Binders;
	using President.Tweening;

	[Describe("")]
	[SubClass(TutorialInstructionType.MOVE_AND_ZOOM_CAMERA)]
	public class MoveAndZoomInstructions : TutorialInstruction
	{
		public MoveAndZoomInstructions()
		{}

		public override void Execute(TutorialController controller)
		{
			GridCamera.Instance.ZoomTo(260,10,Methods.easeInOutQuad, LoopMode.PINGPONG);
		}
	}
}

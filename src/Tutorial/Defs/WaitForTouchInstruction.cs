/*
 * Completes on one full tap: it first waits for any earlier touch to be released, then for a new
 * touch to begin, then for that touch to end.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	//----------------------------------------------------------------------
	[SubClass(TutorialInstructionType.WAIT_FOR_TOUCH)]
	[Describe("待機/タップ")]
	//----------------------------------------------------------------------
	public class WaitForTouchInstruction
	: WaitableInstruction
	{
		//----------------------------------------------------------------------
		public WaitForTouchInstruction()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			// Without this first loop, a finger already down when the step starts would count as
			// the tap.
			while(InputManager.touches.Length != 0)
			{
				yield return 0;
			}

			while(InputManager.touches.Length == 0)
			{
				yield return 0;
			}

			while(InputManager.touches.Length != 0)
			{
				yield return 0;
			}
		}
	}
}

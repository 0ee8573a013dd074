/*
 * Yields each frame until Fade.Instance reports IsPlaneComplete; if that is already true when the
 * step starts, it ends without waiting a frame.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	//----------------------------------------------------------------------
	[SubClass(TutorialInstructionType.WAIT_FOR_MULTI)]
	[Describe("待機/マルチの画面に移動するまで")]
	//----------------------------------------------------------------------
	public class WaitForMultiInstruction
	: WaitableInstruction
	{
		//----------------------------------------------------------------------
		public WaitForMultiInstruction()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			while (!Fade.Instance.IsPlaneComplete)
			{
				yield return 0;
			}
		}
	}
}

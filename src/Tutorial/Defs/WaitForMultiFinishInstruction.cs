/*
 * Waits until the session enters multi mode, then until the area's end time has passed according
 * to TimeProvider's clock.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System;
	using System.Collections;
	using President.Models;
	//----------------------------------------------------------------------
	[SubClass(TutorialInstructionType.WAIT_FOR_MULTI_FINISH)]
	[Describe("待機/マルチが終了するまで")]
	//----------------------------------------------------------------------
	public class WaitForMultiFinishInstruction
	: WaitableInstruction
	{
		//----------------------------------------------------------------------
		public WaitForMultiFinishInstruction()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			// If the session is already in multi mode, this loop is skipped without waiting a
			// frame.
			while (!Session.current.isMulti)
			{
				yield return 0;
			}

			while (true)
			{
				var leastTime = Session.current.areaSetting.endAt - TimeProvider.time;
				// Rounding up keeps partial seconds waiting: 0.3 s left gives 1, while -0.2 s
				// gives 0 and ends the loop.
				var leastSec = Mathf.CeilToInt((float)leastTime.TotalSeconds);
				if (leastSec > 0)
				{
					yield return 0;
				}
				else
				{
					break;
				}
			}
		}
	}
}

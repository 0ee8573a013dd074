/*
 * Checks BackBuildingViewManager's isActive once per frame and ends the step the first time it is
 * true; if it is already true, no frame is yielded.
 */
using UnityEngine;
using System.Collections;
using President.Grid;

namespace President.Tutorial.Defs
{
	//----------------------------------------------------------------------
	[SubClass(TutorialInstructionType.WAIT_FOR_VIEW_MODE_ON)]
	[Describe("待機/ViewModeがOnになるまで")]
	//----------------------------------------------------------------------
	public class WaitForViewModeOnInstruction
	: WaitableInstruction
	{
		//----------------------------------------------------------------------
		public WaitForViewModeOnInstruction()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			while(true)
			{
				if (BackBuildingViewManager.Instance.isActive)
				{
					break;
				}
				yield return 0;
			}
		}
	}
}

/*
 * Skips one frame, then checks every half second until the GUI event queue is ready to show and is
 * not filtering.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;

	[Describe("待機/GUIEvent表示終了を待つ")]
	[SubClass(TutorialInstructionType.WAIT_FOR_GUI_EVENT_QUEUE_READY)]
	public class WaitGUIEventInstruction : WaitableInstruction
	{
		public WaitGUIEventInstruction()
		{}

		public override IEnumerator Wait()
		{
			yield return 0;

			while(!GUIEventQueue.Instance.isReadyForShow || GUIEventQueue.Instance.isFiltering())
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}

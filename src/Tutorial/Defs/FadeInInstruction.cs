/*
 * Does nothing in Execute; Wait yields the fade-in routine, so the tutorial step waits until the
 * fade returns.
 */
using System.Collections;
using UnityEngine;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("フェード/イン")]
	[SubClass(TutorialInstructionType.FADE_IN)]
	public class FadeInInstruction : TutorialInstruction
	{
		public FadeInInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
		}

		public override IEnumerator Wait()
		{
			yield return Fade.Instance.In();
		}
	}
}

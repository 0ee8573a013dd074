/*
 * Does nothing in Execute; Wait yields the fade-out routine, so the step finishes only when that
 * routine completes.
 */
using System.Collections;
using UnityEngine;
using President.Grid;

namespace President.Tutorial.Defs
{
	[Describe("フェード/アウト")]
	[SubClass(TutorialInstructionType.FADE_OUT)]
	public class FadeOutInstruction : TutorialInstruction
	{
		public FadeOutInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
		}

		public override IEnumerator Wait()
		{
			yield return Fade.Instance.Out();
		}
	}
}

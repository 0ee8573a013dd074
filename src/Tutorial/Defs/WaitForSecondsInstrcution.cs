/*
 * Waits the configured number of seconds of Time.time, checked once per frame, so a value of zero
 * or less ends the step without yielding.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;

	[Describe("待機/指定した秒数待つ")]
	[SubClass(TutorialInstructionType.WAIT_FOR_SECONDS)]
	public class WaitForSecondsInstrcution : WaitableInstruction
	{
		[SerializableField("seconds", "秒数")]
		private float seconds;

		public WaitForSecondsInstrcution()
		{}

		public override IEnumerator Wait()
		{
			var started = Time.time;

			while(Time.time - started < this.seconds)
			{
				yield return 0;
			}
		}
	}
}

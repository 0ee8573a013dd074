/*
 * Ends after yielding whatever Main.Instance.WaitForState returns for GachaState, so how long it
 * waits depends on that returned object.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	using President.App;
	using President.App.MainStates;

	[SubClass(TutorialInstructionType.WAIT_FOR_STATE_GACHA)]
	[Describe("待機/GachaStateに遷移するのを待つ")]
	public class WaitForStateGachaInstruction : WaitableInstruction
	{
		public WaitForStateGachaInstruction()
		{}

		public override IEnumerator Wait()
		{
			yield return Main.Instance.WaitForState<GachaState>();
		}
	}
}

/*
 * Ends after yielding whatever Main.Instance.WaitForState returns for InGameState, so how long it
 * waits depends on that returned object.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	using President.App;
	using President.App.MainStates;

	[SubClass(TutorialInstructionType.WAIT_FOR_STATE_IN_GAME)]
	[Describe("待機/InGameStateに遷移するのを待つ")]
	public class WaitForStateInGameInstruction : WaitableInstruction
	{
		public WaitForStateInGameInstruction()
		{}

		public override IEnumerator Wait()
		{
			yield return Main.Instance.WaitForState<InGameState>();
		}
	}
}

/*
 * Polls the grid facade's current state every frame and ends once it is a BuildingBuyEffect whose
 * store item building passes the matcher.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	using President.Grid;
	using President.Models;
	using President.ViewModels;

	[SubClass(TutorialInstructionType.WAIT_FOR_BUY_BUILDING)]
	[Describe("待機/ショップから購入されるのを待つ")]
	public class WaitForBuyBuildingInstruction : WaitableInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		public WaitForBuyBuildingInstruction()
		{}

		public override IEnumerator Wait()
		{
			while(true)
			{
				var state = this.facade.GetCurrentState();
				// Any other state, or a purchase of a building that does not match, keeps the loop
				// waiting.
				var b = state as BuildingBuyEffect;

				if(b != null && this.m_matcher.Match(b.storeItem.building))
				{
					break;
				}

				yield return 0;
			}
		}
	}
}

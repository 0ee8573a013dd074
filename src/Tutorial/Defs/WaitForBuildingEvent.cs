/*
 * Waits for a number of events of one type on a single building: the first of the current user's
 * buildings that the matcher selects.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using President.Models;
	using President.ViewModels;

	[SubClass(TutorialInstructionType.WAIT_FOR_BUILDING_EVENT)]
	[Describe("待機/建物イベントが起こるのを待つ")]
	public class WaitForBuildingEvent : WaitableInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		[SerializableField("event")]
		private BuildingModel.EventType m_event;

		[SerializableField("count")]
		[Optional]
		private int m_count = 1;

		public WaitForBuildingEvent()
		{}

		public override IEnumerator Wait()
		{
			var finished = false;
			var current = 0;

			Action<BuildingModel.Event> handler = evt =>
			{
				if(evt.type == this.m_event)
				{
					++current;

					// With count 3, the third matching event sets finished; the handler ignores
					// events of other types.
					if(current >= this.m_count)
					{
						finished = true;
					}
				}
			};

			var building = this.m_matcher.First(this.facade.currentUser.buildings);

			building.OnEvent += handler;

			while(!finished)
			{
				yield return 0;
			}

			// The handler is removed only when the loop ends, after the target count is reached.
			building.OnEvent -= handler;
		}
	}
}

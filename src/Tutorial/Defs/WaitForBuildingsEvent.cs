/*
 * Counts events of one type raised on the current user's whole building list, optionally filtered
 * by the matcher, and ends the wait when the count is reached.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using President.Models;
	using President.ViewModels;

	[Describe("待機/建物リストイベントが起こるのを待つ")]
	[SubClass(TutorialInstructionType.WAIT_FOR_BUILDINGS_EVENT)]
	public class WaitForBuildingsEvent : WaitableInstruction
	{
		[Optional]
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		[SerializableField("event")]
		private President.Models.Buildings.EventType m_event;

		[SerializableField("count")]
		[Optional]
		private int m_count = 1;

		public WaitForBuildingsEvent()
		{}

		public override IEnumerator Wait()
		{
			var finished = false;
			var current = 0;

			Action<President.Models.Buildings.Event> handler = evt =>
			{
				if(evt.type == this.m_event)
				{
					// A missing matcher accepts every building, so any event of the chosen type
					// counts.
					if(this.m_matcher == null || this.m_matcher.Match(evt.model))
					{
						++current;

						if(current >= this.m_count)
						{
							finished = true;
						}
					}
				}
			};

			this.facade.currentUser.buildings.OnEvent += handler;

			while(!finished)
			{
				yield return 0;
			}

			// Unsubscribes once finished, so later events no longer touch the counter.
			this.facade.currentUser.buildings.OnEvent -= handler;
		}
	}
}

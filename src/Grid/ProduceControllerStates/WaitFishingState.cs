/*
 * Waits while the session holds a fishing entry for this building. It returns to
 * ChooseFishingState when there is no entry on entry, or when a FISHING_COLLECT event arrives.
 */
using UnityEngine;
using Message;

using President.Models;
using President.Models.Defs;
using President.Grid;

namespace President.Grid.ProduceControllerStates
{
	public class WaitFishingState : Base
	{
		public WaitFishingState() : base() {}

		protected override void EnterImpl()
		{
			if (Session.current.fishings.Get(buildingModel) == null) Enter <ChooseFishingState>();
		}

		public override void OnEvent (BuildingModel.Event evt)
		{
			if (evt.type == BuildingModel.EventType.FISHING_COLLECT) Enter<ChooseFishingState>();
		}

		protected override void LeaveImpl()
		{
		}
	}
}

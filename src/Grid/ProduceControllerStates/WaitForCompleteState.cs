/*
 * Holds production until the controller reports isReadyForProduceOrCollect, checking on entry and
 * on every building event. It then hands over to DispatchState, which picks the produce state.
 */
using UnityEngine;
using Message;

using President.Models;
using President.Grid;

namespace President.Grid.ProduceControllerStates
{
	public class WaitForCompleteState : Base
	{
		public WaitForCompleteState() : base() {}

		protected override void EnterImpl()
		{
			TryForward ();
		}

		public override void OnEvent (BuildingModel.Event evt)
		{
			TryForward();
		}

		private void TryForward()
		{
			if (controller.isReadyForProduceOrCollect)
			{
				this.Enter<DispatchState>();
			}
		}
	}
}

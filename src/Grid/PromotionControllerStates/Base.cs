/*
 * Common base for promotion states, bound to PromotionController. Entering a state through Enter
 * dispatches a NONE event at once, so the new state evaluates the model immediately. It also
 * provides transitions keyed on model.toBePromoted, and ScheduleOnFail, which runs a callback only
 * if an action fails while this state is still active.
 */
using UnityEngine;
using System;
using President.Models;
using President.Models.Defs;
using Message;

namespace President.Grid.PromotionControllerStates
{
	public abstract class Base : LightWeightState<PromotionController>, IInstanceLogger
	{
		#region IInstanceLogger
		static protected Logger logger = new Logger("promotion");
		Logger IInstanceLogger.logger { get { return logger; } }
		#endregion

		protected PromotionController controller { get { return manager; } }
		protected BuildingModel model { get { return manager.building.buildingModel; } }

		protected Base () : base () {}

		public override void Enter ()
		{
			base.Enter ();
			// Without this, a new state would not react until the next building event.
			controller.Dispatch ();
		}

		public virtual void Dispatch (BuildingModel.EventType type)
		{
		}

		protected bool TryEnterPromoting ()
		{
			if (model.toBePromoted) {
				Enter<PromotingState> ();
				return true;
			}
			return false;
		}

		protected bool TryEnterWaiting ()
		{
			if (!model.toBePromoted) {
				Enter<WaitingState> ();
				return true;
			}
			return false;
		}

		protected void ScheduleOnFail (PresidentAction action, System.Action callback)
		{
			// The isActiveState check keeps a late failure from moving the machine after it has
			// already left this state.
			action.OnComplete += act => {
				if (action.failed && isActiveState) {
					callback.Invoke ();
				}
			};
		}
	}
}

using System;
using System.Collections;
using UnityEngine;

using President.Models;

using State = President.Grid.ProduceControllerStates.Base;

namespace President.Grid
{
	/// <summary>
	/// Production of a building: coins, chosen items, generated items or fishing. A state machine
	/// (ProduceControllerStates) waits until the building is ready, dispatches to the producer
	/// that fits the building, and runs the producer's Produce loop as a coroutine here. The
	/// balloons and dialogs of the states send their taps to this object (ShowStartDialog,
	/// StartButton, ProducingButton) or to the building's object (__Collect).
	/// </summary>
	public class ProduceController : BuildingHandler, IHasStateHolder
	{
		[SerializeField]
		public GameObject coinIcon;

		[SerializeField]
		public GameObject itemIcon;

		[SerializeField]
		public GameObject infoIcon;

		[SerializeField]
		public GameObject startDialog;

		[SerializeField]
		public GameObject producingDialog;

		[SerializeField]
		public BuildingBar produceBar;

		private StateHolder m_stateHolder = new StateHolder();

		IStateHolder IHasStateHolder.GetStateHolder() { return m_stateHolder; }
		public State currentState { get { return this.GetCurrentLState() as State; } }

		/// <summary>
		/// The building is completed, has its resources, no happening on it and is not broken.
		/// </summary>
		public bool isReadyForProduceOrCollect
		{
			get
			{
				if (building == null) return false;
				var model = building.buildingModel;
				if (model == null) return false;
				if (!model.completed) return false;
				if (!model.hasEnoughResource) return false;
				if (model.hasHappeningEffect) return false;
				if (model.IsBrokenRestore()) return false;
				return true;
			}
		}

		/// <summary>
		/// Only buildings of the session produce; a temporary building has nothing to produce.
		/// </summary>
		public override bool IsCapableFor(IBuildingModel model)
		{
			return model is BuildingModel;
		}

		public override void Initialize(IBuildingModel model)
		{
			this.LState().Enter<ProduceControllerStates.WaitForCompleteState>();
		}

		/// <summary>
		/// Every event of a frame reaches the state: a collect or a forced collect must not be
		/// lost behind another event.
		/// </summary>
		public override bool DispatchMultiple()
		{
			return true;
		}

		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			if (currentState != null)
			{
				currentState.OnEvent(evt);
			}
		}

		public override void OnTap()
		{
			if (currentState != null)
			{
				currentState.ShowProducingDialog();
			}
		}

		/// <summary>
		/// Runs the current state's Produce loop.
		/// </summary>
		public void StartProduce()
		{
			if (currentState != null)
			{
				StartCoroutine(currentState.Produce());
			}
		}

		/// <summary>
		/// Stops every Produce loop running on this controller.
		/// </summary>
		public void StopProduce()
		{
			StopAllCoroutines();
		}

		/// <summary>
		/// The collect balloons send this to the building's object.
		/// </summary>
		private void __Collect()
		{
			if (currentState != null)
			{
				currentState.Collect();
			}
		}

		/// <summary>
		/// The info balloon of an idle building: the produce panel offers the items to make.
		/// </summary>
		private void ShowStartDialog()
		{
			ShowProducePanel();
		}

		private void StartButton()
		{
			ShowProducePanel();
		}

		private void ProducingButton()
		{
			ShowProducePanel();
		}

		private void ShowProducePanel()
		{
			if (!isMineOrTeams)
			{
				return;
			}
			GameUI.Instance.ShowProduce(building.buildingModel.def, building.gameObject);
		}

		/// <summary>
		/// Leaving the current state lets it hide its balloons; skipped when no state was ever
		/// entered.
		/// </summary>
		private void OnDestroy()
		{
			if (currentState != null)
			{
				this.LState().Leave();
			}
		}

		protected override void OnReleaseImpl()
		{
			StopProduce();
			OnDestroy();
		}
	}
}

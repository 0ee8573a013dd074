using System.Collections;
using UnityEngine;

using President.Models;

namespace President.Grid.ProduceControllerStates
{
	/// <summary>
	/// A state of a ProduceController. The controller hands it the building's events (OnEvent),
	/// the collect taps (Collect) and the taps on the building (ShowProducingDialog), and runs its
	/// Produce loop as a coroutine when StartProduce is called.
	/// </summary>
	public abstract class Base : LightWeightState<ProduceController>
	{
		protected ProduceController controller { get { return manager; } }
		protected Building building { get { return manager.building; } }
		protected BuildingModel buildingModel { get { return manager.building.buildingModel; } }
		protected GridFacade facade { get { return SingletonBehaviour<GridFacade>.Instance; } }

		protected Base() : base() {}

		public virtual void OnEvent(BuildingModel.Event evt)
		{
		}

		public virtual IEnumerator Produce()
		{
			yield break;
		}

		public virtual void Collect()
		{
		}

		public virtual void ShowProducingDialog()
		{
		}
	}
}

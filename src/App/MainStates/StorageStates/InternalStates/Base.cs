/*
 * Gives the storage screen's internal states the manager's panel set and the GameUI singleton;
 * OffState is an empty state the other states switch to.
 */
using UnityEngine;

namespace President.App.MainStates.StorageStates.InternalStates
{
	public class Base : LightWeightState< StorageState >
	{
		public Panels panels
		{
			get{ return manager.panels; }
		}

		protected GameUI gameUI
		{
			get{ return GameUI.Instance; }
		}

		protected virtual void OnBack(){
		}
	}


	public class OffState : Base
	{
	}
}

/*
 * Shows the order selection panel while this state is active; closing switches to OffState, while
 * selecting runs OnResetItems before switching.
 */
using UnityEngine;
using System;
using President.ViewModels;

namespace President.App.MainStates.StorageStates.InternalStates
{

	public class OrderSelectState : Base
	{
		BasicPanel m_panel;

		/// <summary>
		/// A no-op default means OnSelect can invoke this even if it is never assigned.
		/// </summary>
		public Action OnResetItems = () => {};

		protected override void EnterImpl ()
		{
			var vm = new OrderSelectViewModel ();

			vm.OnRequestClose += OnClose;
			vm.OnSelect += OnSelect;

			m_panel = panels.Show<PanelOrderSelect> ("StorageBuildingOrderPanel", vm);
		}

		protected override void LeaveImpl ()
		{
			panels.Hide ( m_panel );
		}

		void OnSelect ()
		{
			OnResetItems ();

			Enter< OffState >();
		}

		void OnClose ()
		{
			Enter< OffState >();
		}
	}
}

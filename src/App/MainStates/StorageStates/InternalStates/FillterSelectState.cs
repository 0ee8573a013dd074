/*
 * Shows the filter panel while this state is active; closing it switches to OffState, and
 * selecting first runs OnResetItems and then switches.
 */
using UnityEngine;
using System;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates.StorageStates.InternalStates
{

	public class FillterSelectState : Base
	{
		BasicPanel m_panel;

		/// <summary>
		/// An empty default lets OnSelect invoke this even when nothing assigns it, with no null
		/// check.
		/// </summary>
		public Action OnResetItems = () => {};

		protected override void EnterImpl ()
		{
			var vm = new FillterSelectViewModel ();

			vm.OnRequestClose += OnClose;
			vm.OnSelect += OnSelect;

			m_panel = panels.Show<PanelFillterSelect> ("StorageBuildingFillterPanel", vm);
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

/*
 * Overlook mode entered with a panel and a callback. Initialize locks the game UI, enables the
 * overlook controller and listens for the panel's back button and the normal-mode request. Back
 * asks the controller to finish. Finish disables the controller, runs the callback, then detaches
 * from the panel and hides it. Leaving unlocks the UI.
 */
using UnityEngine;
using President;
using System;

namespace President.Grid
{
	public class OverlookViewer : GridManipulator
	{
		PanelOverlook m_panel;
		Action m_callback;

		protected override void SetupInputMode ()
		{
			SingletonBehaviour<LayerManager>.Instance.NormalMode ();
			gridInput.SetMode(false, false, true, true, false);
		}

		public void Initialize (PanelOverlook panel, Action callback)
		{
			m_callback = callback;
			
			m_panel = panel;
			m_panel.viewModel.OnBack += OnBack;
			overlook.OnRequestNormalMode += Finish;
			
			GameUI.Instance.Lock ();
			SingletonBehaviour<OverlookController>.Instance.Enable ();
		}
		
		public void Finish ()
		{
			SingletonBehaviour<OverlookController>.Instance.Disable ();
			overlook.OnRequestNormalMode -= Finish;
			// Invoked with no null check, so Initialize must be given a non-null callback.
			m_callback();
			
			m_panel.viewModel.OnBack -= OnBack;
			m_panel.Hide ();
		}
		
		void OnBack ()
		{
			SingletonBehaviour<OverlookController>.Instance.FinishOverlook ();
		}
		
		protected override void LeaveImpl ()
		{
			GameUI.Instance.Unlock ();
			base.LeaveImpl ();
		}
	}
}

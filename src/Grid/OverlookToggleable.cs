/*
 * Grid mode base that lets the player ask for an overlook. A request enables input, shows the
 * overlook panel and waits for its selection, which passes the panel and OverlookCallback to the
 * facade's overlook mode. Selecting a building or processing an object instead returns to normal
 * input and hides the panel. Initialize subscribes to the requests and LeaveImpl unsubscribes.
 */
using UnityEngine;
using President;
using President.Models;

namespace President.Grid
{
	public abstract class OverlookToggleable : GridManipulator
	{
		PanelOverlook m_overlookPanel;

		protected abstract void OverlookCallback ();

		public virtual void Initialize ()
		{
			overlook.OnRequestOverlookMode += OnRequestOverlook;
			overlook.OnRequestNormalMode += OnRequestNormalMode;
		}
		
		protected override void LeaveImpl ()
		{
			overlook.OnRequestOverlookMode -= OnRequestOverlook;
			overlook.OnRequestNormalMode -= OnRequestNormalMode;
		}
		
		void OnRequestOverlook ()
		{
			gridInput.SetMode (true, true, true, true, false);
			// Detached again by GoToOverlook or OnRequestNormalMode, whichever runs first.
			gridInput.OnSelectBuilding += OnSelectBuilding;
			gridInput.OnProcessObject += OnRequestNormalMode;
			m_overlookPanel = GameUI.Instance.ShowOverlook ();
			m_overlookPanel.viewModel.OnSelect += GoToOverlook;
		}

		void GoToOverlook ()
		{
			gridInput.OnSelectBuilding -= OnSelectBuilding;
			gridInput.OnProcessObject -= OnRequestNormalMode;
			m_overlookPanel.viewModel.OnSelect -= GoToOverlook;
			
			facade.StartOverlook (m_overlookPanel, OverlookCallback);
		}
		
		void OnRequestNormalMode ()
		{
			gridInput.OnSelectBuilding -= OnSelectBuilding;
			gridInput.OnProcessObject -= OnRequestNormalMode;
			gridInput.SetMode (true, true, true, true, false);
			if (m_overlookPanel != null) {
				m_overlookPanel.Hide ();
			}
		}
	
		void OnSelectBuilding (Building building)
		{
			// A null selection leaves the panel and its handlers in place.
			if (building != null) {
				OnRequestNormalMode ();
			}
		}

		protected override void SetupInputMode ()
		{
			SingletonBehaviour<LayerManager>.Instance.NormalMode ();
			gridInput.SetMode (false, false, true, true, false);
		}
	}
}

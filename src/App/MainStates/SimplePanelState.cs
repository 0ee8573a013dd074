/*
 * Shows one prefab panel chosen by the caller and returns to InGameState once that panel is
 * hidden.
 */
using Message;
using President.Models;
using President.Models.Defs;
using President.Models.Actions;
using President.ViewModels;

namespace President.App.MainStates
{
	public class SimplePanelState : Base
	{
		private Panel m_panel;

		public SimplePanelState() : base()
		{
		}

		/// <summary>
		/// The panel is shown here during Setup, not on entering the state. T is the panel
		/// component type the prefab is shown as.
		/// </summary>
		public void Setup<T>(string prefabName, ViewModel vm = null) where T : Panel
		{
			m_panel = panels.Show<T>(prefabName, vm);
			m_panel.PanelHided += OnClose;
		}
		
		private void OnClose()
		{
			Enter<InGameState>();
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using President.ViewModels;
using President.Views;

namespace President
{
	/// <summary>
	/// The panels one owner (a main state) has opened or taken charge of, in the order they came.
	/// Hide() closes all of them, so a state closes what it opened when it is left.
	/// </summary>
	public class Panels
	{
		private List<Panel> m_panels = new List<Panel>();

		public T Show<T>(string name, ViewModel viewModel = null, Panel.Layer layer = Panel.Layer.NORMAL) where T : Panel
		{
			var panel = SingletonBehaviour<PanelManager>.Instance.Show<T>(name, viewModel, layer);
			Manage(panel);
			return panel;
		}

		/// <summary>
		/// Takes charge of a panel opened elsewhere. It leaves the list once it is discarded.
		/// </summary>
		public void Manage(Panel panel)
		{
			if (panel == null || m_panels.Contains(panel))
			{
				return;
			}
			m_panels.Add(panel);
			panel.PanelDiscard += () => m_panels.Remove(panel);
		}

		/// <summary>
		/// The most recent panel still open, or null.
		/// </summary>
		public Panel Peek()
		{
			Cleanup();
			return m_panels.LastOrDefault(p => p.isAvailable);
		}

		public void Hide(Panel panel)
		{
			if (panel == null)
			{
				return;
			}
			m_panels.Remove(panel);
			if (panel.isAvailable)
			{
				panel.Hide();
			}
		}

		/// <summary>
		/// Hides every panel in the list, the newest first.
		/// </summary>
		public void Hide()
		{
			var panels = m_panels.ToList();
			m_panels.Clear();
			for (var i = panels.Count - 1; i >= 0; i--)
			{
				if (panels[i] != null && panels[i].isAvailable)
				{
					panels[i].Hide();
				}
			}
		}

		private void Cleanup()
		{
			m_panels.RemoveAll(p => p == null || !p.isAvailable);
		}
	}
}

/*
 * Base for entries in the convert storage panel; it keeps that panel as its parent and fixes every
 * entry's sell price at zero.
 */
using UnityEngine;
using President.Models;

namespace President.ViewModels.PanelStorage {
	public abstract class ContentRecycleViewModel : ContentViewModel {

		private PanelExpansionConvertStorageViewModel m_parent;

		protected ContentRecycleViewModel(PanelExpansionConvertStorageViewModel parent) : base(parent) {
			m_parent = parent;
		}

		public override int sellPrice { get { return 0; } }
	}
}

/*
 * Base for development content items: it keeps its parent panel and always reports a sell price of
 * zero.
 */
using UnityEngine;
using President.Models;

namespace President.ViewModels.PanelStorage
{
	public abstract class ContentDevViewModel : ContentViewModel
	{
		private PanelBuildingDevelopmentViewModel m_parent;

		protected ContentDevViewModel (PanelBuildingDevelopmentViewModel parent) : base (parent)
		{
			m_parent = parent;
		}

		public override int sellPrice	{
			get {return 0;}
		}
	}
}

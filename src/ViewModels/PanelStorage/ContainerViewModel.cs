using System.Collections.Generic;
using System.Linq;

namespace President.ViewModels.PanelStorage
{
	/// <summary>
	/// One row of a storage list, holding the entries shown side by side.
	/// </summary>
	public class ContainerViewModel : ViewModel
	{
		private List<ViewModel> m_items;

		public ContainerViewModel(ViewModel parent, IEnumerable<ViewModel> items)
		{
			SetParent(parent);
			m_items = items.ToList();
			foreach (var item in m_items)
			{
				if (item.parent == null)
				{
					item.SetParent(this);
				}
			}
		}

		public IEnumerable<ViewModel> items { get { return m_items; } }
	}
}

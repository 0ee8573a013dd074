/*
 * Wraps a pair of colour choices shown as one row. leftItem and rightItem read slots 0 and 1, and
 * SetColors can leave slot 1 null when the icon count is odd.
 */
using UnityEngine;


namespace President.ViewModels
{
	public class ColorSelectTupleViewModel : ViewModel
	{
		private ColorSelectViewModel[]	m_items;

		public ColorSelectTupleViewModel(ColorSelectViewModel[] items)
		{
			m_items = items;
		}

		private ColorSelectViewModel leftItem
		{
			get
			{
				return m_items[0];
			}
		}

		private ColorSelectViewModel rightItem
		{
			get
			{
				return m_items[1];
			}
		}
	}
}

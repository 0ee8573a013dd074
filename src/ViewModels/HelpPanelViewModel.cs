/*
 * Stores an integer type given at construction and exposes it read-only.
 */
using UnityEngine;

namespace President.ViewModels
{
	public class HelpPanelViewModel : ViewModel
	{
		int m_type;
			
		public HelpPanelViewModel( int type )
		{
			m_type = type;
		}

		public int type
		{
			get
			{
				return m_type;
			}
		}
	}
}

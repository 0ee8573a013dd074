using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// Asks to confirm cancelling (or, outside cancel mode, removing) a building.
	/// </summary>
	public class ConfirmCancelBuildingPanel : PanelGeneralConfirm
	{
		[SerializeField]
		private GameObject m_cancelMessage;

		[SerializeField]
		private GameObject m_removeMessage;

		private bool m_isCancelMode;

		public bool isCancelMode
		{
			get { return m_isCancelMode; }
			set
			{
				m_isCancelMode = value;
				if (m_cancelMessage != null) m_cancelMessage.SetActive(value);
				if (m_removeMessage != null) m_removeMessage.SetActive(!value);
			}
		}
	}
}

using President.Grid;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The PvP header of the GameUI: the supply info, the event panel info and the progress info
	/// of the user, each made once.
	/// </summary>
	public class PvPEventInfoViewModel : ViewModel
	{
		private Session m_session;
		private UserModel m_user;
		private PvPSupplyInfoViewModel m_supply;
		private PvPEventPanelInfoViewModel m_eventPanel;
		private PvPProgressInfoViewModel m_progress;

		public PvPEventInfoViewModel(Session session, UserModel user)
		{
			m_session = session;
			m_user = user;
		}

		public PvPSupplyInfoViewModel pvpSupplyInfo
		{
			get { return m_supply ?? (m_supply = new PvPSupplyInfoViewModel(m_user)); }
		}

		public PvPEventPanelInfoViewModel eventPanelInfo
		{
			get
			{
				if (m_eventPanel == null)
				{
					var controller = SingletonBehaviour<EventPanelEffectController>.Instance;
					m_eventPanel = controller != null ? new PvPEventPanelInfoViewModel(m_session, controller) : new PvPEventPanelInfoViewModel();
				}
				return m_eventPanel;
			}
		}

		public PvPProgressInfoViewModel pvpProgressInfo
		{
			get { return m_progress ?? (m_progress = new PvPProgressInfoViewModel(m_user)); }
		}

		public override void Dispose()
		{
			if (m_eventPanel != null)
			{
				m_eventPanel.Dispose();
			}
			base.Dispose();
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Networking;

namespace President.ViewModels
{
	/// <summary>
	/// The log window of a multiplayer game. messages are all the logs the manager holds (read
	/// when the window is set up), newMessages the ones added since (read on each refresh and
	/// cleared once the window calls OnShowNewMessage). silent tells the window to keep quiet.
	/// </summary>
	public class LogMessageListViewModel : ViewModel
	{
		/// <summary>
		/// One row of the window.
		/// </summary>
		public class LogMessageViewModel : ViewModel
		{
			private readonly LogModel m_model;

			public LogMessageViewModel(LogModel model, ViewModel parent) : base(parent)
			{
				m_model = model;
			}

			public LogModel model { get { return m_model; } }
			public string message { get { return m_model.message; } }
			public string time { get { return m_model.time.ToLocalTime().ToString("HH:mm"); } }
		}

		private readonly MultiPlayLogManager m_manager;
		private readonly List<ViewModel> m_newMessages = new List<ViewModel>();

		public LogMessageListViewModel(MultiPlayLogManager manager)
		{
			m_manager = manager;
			m_manager.OnAddLog += HandleAddLog;
		}

		public bool silent { get { return m_manager.silent; } }

		public IEnumerable<ViewModel> messages
		{
			get { return m_manager.recentLogs.Select(x => (ViewModel)new LogMessageViewModel(x, this)).ToList(); }
		}

		public IEnumerable<ViewModel> newMessages
		{
			get { return m_newMessages.ToList(); }
		}

		public void OnShowNewMessage()
		{
			m_newMessages.Clear();
		}

		public override void Dispose()
		{
			m_manager.OnAddLog -= HandleAddLog;
			base.Dispose();
		}

		private void HandleAddLog(LogModel log)
		{
			m_newMessages.Add(new LogMessageViewModel(log, this));
			SetDirty();
		}
	}
}

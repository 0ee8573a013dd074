using System.Collections.Generic;
using President.Models;

namespace President.Networking
{
	/// <summary>
	/// New entries of the battle log.
	/// </summary>
	[SubClass(MsgType.LOG_MESSAGES)]
	public class LogMessagesMsg : Msg
	{
		[SerializableField("logs")]
		protected List<LogModel> m_logs;

		public List<LogModel> logs
		{
			get { return m_logs; }
		}
	}
}

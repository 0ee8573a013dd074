using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The log of the current battle so far.
	/// </summary>
	[EntryPoint("/multi-plays/log")]
	public class GetMultiLog : Api<GetMultiLog.Response>
	{
		public class Response
		{
			[SerializableField("logs")]
			protected List<LogModel> m_logs;

			public List<LogModel> logs
			{
				get { return m_logs; }
			}
		}
	}
}

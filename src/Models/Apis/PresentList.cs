using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// One page of the present box: limit presents from offset on.
	/// </summary>
	[EntryPoint("/user-present/index")]
	public class PresentList : Api<List<PresentModel>>
	{
		[PostParam("offset")]
		protected int m_offset;
		[PostParam("limit")]
		protected int m_limit;

		public PresentList(int offset, int limit)
		{
			m_offset = offset;
			m_limit = limit;
		}
	}
}

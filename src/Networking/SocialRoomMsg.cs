using System.Collections.Generic;
using President.Models;

namespace President.Networking
{
	/// <summary>
	/// The visitors now in the city's room (the whole list).
	/// </summary>
	[SubClass(MsgType.SOCIAL_ROOM)]
	public class SocialRoomMsg : Msg
	{
		[SerializableField("visitors")]
		protected List<VisitorModel> m_visitors;

		public List<VisitorModel> visitors
		{
			get { return m_visitors; }
		}
	}
}

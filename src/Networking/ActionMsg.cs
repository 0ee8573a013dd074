using System.Collections.Generic;
using President.Models;

namespace President.Networking
{
	/// <summary>
	/// Actions other players ran, to be replayed in order on this session.
	/// </summary>
	[SubClass(MsgType.ACTION)]
	public class ActionMsg : Msg
	{
		[SerializableField("am")]
		protected List<PresidentAction> m_actions;

		public List<PresidentAction> am
		{
			get { return m_actions; }
		}
	}
}

using System;
using System.Collections.Generic;

namespace President.Networking
{
	/// <summary>
	/// The state of the battle room: for each player, when a happening last reached their city.
	/// </summary>
	[SubClass(MsgType.MULTI_ROOM)]
	public class MultiRoomMsg : Msg
	{
		public class UserArea
		{
			[SerializableField("userId")]
			protected int m_userId;
			[SerializableField("happenedAt")]
			protected DateTime m_happenedAt;

			public int userId
			{
				get { return m_userId; }
			}

			public DateTime happenedAt
			{
				get { return m_happenedAt; }
			}
		}

		[SerializableField("users")]
		protected List<UserArea> m_users;

		public List<UserArea> users
		{
			get { return m_users; }
		}
	}
}

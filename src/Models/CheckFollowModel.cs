/*
 * Holds four relationship flags deserialized from isFollow, isFollower, isBlock and isBlocked. The
 * class itself only exposes them through getters and never assigns them.
 */
namespace President.Models {
	public class CheckFollowModel {
		[SerializableField("isFollow")]
		protected bool m_isFollow;
		[SerializableField("isFollower")]
		protected bool m_isFollower;
		[SerializableField("isBlock")]
		protected bool m_isBlock;
		[SerializableField("isBlocked")]
		protected bool m_isBlocked;

		public bool isFollow { get { return m_isFollow; } }
		public bool isFollower { get { return m_isFollower; } }
		public bool isBlock { get { return m_isBlock; } }
		public bool isBlocked { get { return m_isBlocked; } }
	}
}

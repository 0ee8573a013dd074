namespace President.Networking
{
	/// <summary>
	/// A visitor left the city's room.
	/// </summary>
	[SubClass(MsgType.SOCIAL_LEAVE)]
	public class SocialLeaveRoomMsg : Msg
	{
		[SerializableField("leftUserId")]
		protected int m_leftUserId;

		public int leftUserId
		{
			get { return m_leftUserId; }
		}
	}
}

namespace President.Networking
{
	/// <summary>
	/// A visitor joined the city's room.
	/// </summary>
	[SubClass(MsgType.MESSAGE_JOIN_SOCIAL)]
	public class JoinSocialMsg : JoinMsg
	{
	}
}

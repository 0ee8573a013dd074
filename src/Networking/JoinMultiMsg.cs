namespace President.Networking
{
	/// <summary>
	/// A player joined the battle room.
	/// </summary>
	[SubClass(MsgType.MESSAGE_JOIN_MULTI)]
	public class JoinMultiMsg : JoinMsg
	{
	}
}

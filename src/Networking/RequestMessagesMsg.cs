namespace President.Networking
{
	/// <summary>
	/// The list of requests in the room.
	/// </summary>
	[SubClass(MsgType.REQUEST_MESSAGES)]
	public class RequestMessagesMsg : Msg
	{
	}
}

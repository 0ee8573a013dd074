namespace President.Networking
{
	/// <summary>
	/// The server's greeting once the channel is open; MultiPlayManager waits for it before using the stream.
	/// </summary>
	[SubClass(MsgType.CONNECTION)]
	public class ConnectionMsg : Msg
	{
	}
}

namespace President.Networking
{
	/// <summary>
	/// A player left the battle room.
	/// </summary>
	[SubClass(MsgType.MULTI_LEAVE)]
	public class MultiLeaveRoomMsg : Msg
	{
	}
}

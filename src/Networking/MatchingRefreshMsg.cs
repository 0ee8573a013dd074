namespace President.Networking
{
	/// <summary>
	/// The matchmaking state changed.
	/// </summary>
	[SubClass(MsgType.REFRESH)]
	public class MatchingRefreshMsg : Msg
	{
	}
}

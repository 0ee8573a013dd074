namespace President.Networking
{
	/// <summary>
	/// Matchmaking found the players of a game.
	/// </summary>
	[SubClass(MsgType.COMPLETE_MATCHING)]
	public class MatchingCompleteMsg : Msg
	{
	}
}

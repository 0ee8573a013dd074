using President.Networking;

namespace President.Models.Apis.MatchMaking
{
	/// <summary>
	/// Ends the player's matchmaking (leaves the queue or the private room).
	/// </summary>
	[EntryPoint("/user-matchings/finish", "マッチメイキングを終了する")]
	public class Finish : Api<None>
	{
	}
}

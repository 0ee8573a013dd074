using President.Networking;

namespace President.Models.Apis.MatchMaking
{
	/// <summary>
	/// Starts the game with the players matched so far, without waiting for a full room.
	/// </summary>
	[EntryPoint("/user-matchings/start-now", "揃ったメンバーで開始する")]
	public class StartNow : Api<Empty>
	{
	}
}

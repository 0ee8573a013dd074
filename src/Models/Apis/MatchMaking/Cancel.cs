using President.Networking;

namespace President.Models.Apis.MatchMaking
{
	/// <summary>
	/// Leaves the matchmaking the player is waiting in.
	/// </summary>
	[EntryPoint("/user-matchings/cancel")]
	public class Cancel : Api<UpdateModel>
	{
	}
}

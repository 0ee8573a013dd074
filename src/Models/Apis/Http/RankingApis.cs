using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The population ranking and the player's rank in it.
	/// </summary>
	[EntryPoint("/user-rankings/people")]
	public class PeopleRanking : Api<PeopleRankingResponseModel>
	{
	}
}

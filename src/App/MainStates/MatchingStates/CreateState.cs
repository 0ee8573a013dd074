using President.Models;
using President.Models.Apis.MatchMaking;
using President.Networking;

namespace President.App.MainStates.MatchingStates
{
	/// <summary>
	/// Creates a private room for the chosen tournament and waits in it for friends.
	/// </summary>
	public class CreateState : EntryState
	{
		protected override Api<MatchMakingModel> CreateApi()
		{
			return new CreateTeam(manager.tournament, string.Empty);
		}
	}
}

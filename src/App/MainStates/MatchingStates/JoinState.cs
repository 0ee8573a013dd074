using President.Models;
using President.Models.Apis.MatchMaking;
using President.Networking;

namespace President.App.MainStates.MatchingStates
{
	/// <summary>
	/// Joins the private room whose number was typed in, and waits in it.
	/// </summary>
	public class JoinState : EntryState
	{
		protected override Api<MatchMakingModel> CreateApi()
		{
			return new JoinTeam(manager.tournament, manager.partyNumber, string.Empty);
		}
	}
}

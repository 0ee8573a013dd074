using President.Models;
using President.Models.Apis.MatchMaking;
using President.Networking;

namespace President.App.MainStates.MatchingStates
{
	/// <summary>
	/// Enters the matchmaking of the chosen tournament: it connects the real-time channel for
	/// matchmaking, sends the entry and, once it is accepted, waits in the room. A failure
	/// releases the channel and goes back to the tournament list.
	/// </summary>
	public class EntryState : Base
	{
		protected override void EnterImpl()
		{
			manager.BlockerSetActive(true);
			multi.Use(MultiPlayManager.Usage.MATCHMAKE, error =>
			{
				if (!isActiveState)
				{
					return;
				}
				if (error.hasError)
				{
					Fail();
					manager.ProcessError(error);
					return;
				}
				ProcessApi<MatchMakingModel>(CreateApi(), OnEntry, Fail);
			});
		}

		protected override void LeaveImpl()
		{
			manager.BlockerSetActive(false);
		}

		/// <summary>
		/// The entry is on its way; back waits for it.
		/// </summary>
		public override bool OnBack()
		{
			return false;
		}

		/// <summary>
		/// Open matchmaking of the tournament. No cross-region information is sent.
		/// </summary>
		protected virtual Api<MatchMakingModel> CreateApi()
		{
			return new Start(manager.tournament, string.Empty);
		}

		void OnEntry(MatchMakingModel match)
		{
			manager.SetMatch(match);
			manager.RegisterMsgHandler();
			manager.State().Enter<WaitingState>();
		}

		void Fail()
		{
			multi.Release();
			manager.State().Enter<TournamentSelectState>();
		}
	}
}

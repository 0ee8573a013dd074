using President.Networking;

namespace President.Models.Apis.MatchMaking
{
	/// <summary>
	/// Enters the player's private team into the tournament's matchmaking.
	/// </summary>
	[EntryPoint("/user-matchings/entry-team", "プライベートチームでエントリーする")]
	public class EntryTeam : Api<None>
	{
		[PostParam("multiId", "トーナメント")]
		protected int m_tournamentId;

		public EntryTeam(int tournamentId)
		{
			m_tournamentId = tournamentId;
		}
	}
}

using President.Networking;

namespace President.Models.Apis.MultiPlay
{
	/// <summary>
	/// Bets coins on a team of a battle being watched.
	/// </summary>
	[EntryPoint("/user-multi-areas/bet")]
	public class Bet : Api<None>
	{
		[PostParam("multiAreaId")]
		protected int m_multiAreaId;
		[PostParam("teamId")]
		protected int m_teamId;
		[PostParam("coin")]
		protected long m_coin;

		public Bet(int multiAreaId, int teamId, long coin)
		{
			m_multiAreaId = multiAreaId;
			m_teamId = teamId;
			m_coin = coin;
		}
	}
}

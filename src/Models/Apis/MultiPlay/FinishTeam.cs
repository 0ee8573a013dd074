using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis.MultiPlay
{
	/// <summary>
	/// Ends a team battle with the players' final areas; the answer is the teams' result.
	/// </summary>
	[EntryPoint("/multi-plays/finish-team")]
	public class FinishTeam : Api<FinishTeamMultiModel>
	{
		[PostParam("results")]
		protected List<AreaModel> m_results;

		public FinishTeam(List<AreaModel> results)
		{
			m_results = results;
		}
	}
}

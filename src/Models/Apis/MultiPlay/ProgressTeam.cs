using President.Networking;

namespace President.Models.Apis.MultiPlay
{
	/// <summary>
	/// The standing of the teams of a battle still running.
	/// </summary>
	[EntryPoint("/multi-plays/progress-team")]
	public class ProgressTeam : Api<FinishTeamMultiModel>
	{
		[PostParam("multiAreaId")]
		protected int m_multiAreaId;

		public ProgressTeam(int multiAreaId)
		{
			m_multiAreaId = multiAreaId;
		}
	}
}

using President.Models.Apis.MultiPlay;

namespace President.ViewModels
{
	/// <summary>
	/// The progress of a team match so far, as the server reports it.
	/// </summary>
	public class ProgressTeamMultiViewModel : BasicViewModel
	{
		public ProgressTeamMultiViewModel(FinishTeamMultiModel progress)
		{
			model = progress;
		}

		public FinishTeamMultiModel model { get; private set; }
	}
}

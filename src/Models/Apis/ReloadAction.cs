using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Asks the server to send again the actions from sequence version on (after the channel was
	/// reconnected); they arrive in the answer's actions and are replayed by the session.
	/// </summary>
	public abstract class ReloadAction : Api<None>
	{
		[PostParam("version")]
		protected int m_version;

		protected ReloadAction(int version)
		{
			m_version = version;
		}
	}
}

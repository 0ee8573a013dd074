using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Leaves the player's running battle for good.
	/// </summary>
	[EntryPoint("/multi-plays/force-end")]
	public class MultiForceEnd : Api<None>
	{
		[PostParam("reason")]
		protected int m_reason;

		public MultiForceEnd(int reason)
		{
			m_reason = reason;
		}
	}

	/// <summary>
	/// The state of the player's battle entry (matching, playing, ...).
	/// </summary>
	[EntryPoint("/multi-plays/status")]
	public class MultiStatus : Api<MultiPlayStatusModel>
	{
	}
}

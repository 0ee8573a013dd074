using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Reloads the actions of a battle area.
	/// </summary>
	[EntryPoint("/multi-plays/reload-action")]
	public class ReloadMultiAction : ReloadAction
	{
		[PostParam("multiAreaId")]
		protected int m_multiAreaId;

		public ReloadMultiAction(int version, int multiAreaId) : base(version)
		{
			m_multiAreaId = multiAreaId;
		}
	}
}

using President.Networking;

namespace President.Models.Apis.MultiPlay
{
	/// <summary>
	/// Logs into a battle area; the answer is the battle's login model.
	/// </summary>
	[EntryPoint("/multi-plays/start")]
	public class Start : Api<MultiLoginModel>
	{
		[PostParam("multiAreaId")]
		protected int m_multiAreaId;
		[PostParam("version")]
		protected int m_version;

		/// <summary>
		/// version is the last action sequence the client has of this battle (0 for none).
		/// </summary>
		public Start(int multiAreaId, int version)
		{
			m_multiAreaId = multiAreaId;
			m_version = version;
		}
	}
}

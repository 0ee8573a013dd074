using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Asks for a channel connection to the room of a city (the player's own, or the one being
	/// visited): hosts, token and the visitors already there.
	/// </summary>
	[EntryPoint("/social/bind")]
	public class PrepareSocial : Api<MsgSocialSettingModel>
	{
		[PostParam("targetUserId")]
		protected int m_targetUserId;
		[PostParam("targetUserAreaId")]
		protected int m_targetUserAreaId;

		public PrepareSocial(int targetUserId, int targetUserAreaId)
		{
			m_targetUserId = targetUserId;
			m_targetUserAreaId = targetUserAreaId;
		}
	}
}

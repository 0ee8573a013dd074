using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The number of unread notices (presents) of the player.
	/// </summary>
	[EntryPoint("/user-present/count")]
	public class PresentCount : Api<NoticeModel>
	{
	}
}

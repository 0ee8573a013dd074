using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Asks for a channel connection for matchmaking.
	/// </summary>
	[EntryPoint("/user-matchings/bind")]
	public class PrepareMatchmake : Api<MsgSettingModel>
	{
	}
}

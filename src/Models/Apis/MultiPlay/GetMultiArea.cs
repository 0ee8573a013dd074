using President.Networking;

namespace President.Models.Apis.MultiPlay
{
	/// <summary>
	/// The battle area the player's finished matchmaking put them in.
	/// </summary>
	[EntryPoint("/user-multi-areas/show")]
	public class GetMultiArea : Api<MultiAreaModel>
	{
	}
}

using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Draws the coin of the single-coin active skill.
	/// </summary>
	[EntryPoint("/active-skill/single-coin")]
	public class SingleCoin : Api<SingleCoinRequestModel>
	{
	}

	/// <summary>
	/// Draws the event panel an active skill creates.
	/// </summary>
	[EntryPoint("/active-skill/event-panel")]
	public class CreateEventPanel : Api<EventPanel>
	{
	}
}

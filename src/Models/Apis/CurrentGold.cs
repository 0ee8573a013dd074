using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Reads the player's gold as the server holds it, after a purchase of productId (or with no
	/// product, after purchases were restored). Gold is only ever taken from this answer, never
	/// added on the client.
	/// </summary>
	[EntryPoint("/purchase/current-gold")]
	public class CurrentGold : Api<int>
	{
		[PostParam("productId")]
		public string productId;
	}
}

using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The gachas on offer.
	/// </summary>
	[EntryPoint("/gacha/index")]
	public class GachaList : Api<GachaListModel>
	{
	}
}

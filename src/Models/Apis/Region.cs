using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Asks which region serves each api key, the asset region and whether the service has ended.
	/// </summary>
	[EntryPoint("/regions/index")]
	public class Region : Api<RegionModel>
	{
	}
}

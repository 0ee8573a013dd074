using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The gold products on sale.
	/// </summary>
	[EntryPoint("/purchase/index")]
	public class PurchaseList : Api<PurchaseListResult>
	{
	}
}

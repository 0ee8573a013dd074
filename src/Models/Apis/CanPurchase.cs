using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Asks the server whether the player may buy productId now (charging enabled, under the
	/// charge limit and the spending stopper, parental lock passed, product in period).
	/// </summary>
	[EntryPoint("/purchase/can-purchase")]
	public class CanPurchase : Api<CanPurchaseResult>
	{
		[PostParam("productId")]
		protected string m_productId;
		[PostParam("marketType")]
		protected string m_marketType;

		public CanPurchase(string productId, string marketType)
		{
			m_productId = productId;
			m_marketType = marketType;
		}
	}
}

using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Asks whether a limited-period product is on sale now.
	/// </summary>
	[EntryPoint("/purchase/in-period")]
	public class InPeriodPurchase : Api<InPeriodPurchaseResult>
	{
		public enum Type
		{
			NormalSet,
		}

		[PostParam("type")]
		protected Type m_type;

		public InPeriodPurchase(Type type)
		{
			m_type = type;
		}
	}
}

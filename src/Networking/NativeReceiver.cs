using System;
using UnityEngine;

namespace President
{
	/// <summary>
	/// The object the device side reports to (by message to its game object); each report is
	/// passed on as an event. This build has no device side (see AndroidNative): only the store's
	/// empty product details and a share's end are reported, and no purchase, push id or
	/// achievement ever is.
	/// </summary>
	public class NativeReceiver : SingletonBehaviour<NativeReceiver>
	{
		/// <summary>
		/// A purchase of the product id completed.
		/// </summary>
		public event Action<string> OnBuyItem = delegate { };
		/// <summary>
		/// The store asked to show the terms of sale.
		/// </summary>
		public event Action OnOpenTerm = delegate { };
		public event Action<string> OnReceiveRegistrationId = delegate { };
		public event Action<bool> OnScreenShotShareSNS = delegate { };
		public event Action<string> OnReceiveAchievementUnlock = delegate { };
		/// <summary>
		/// The store's product details as JSON ({"ItemList": [...]}), or empty when it has none.
		/// </summary>
		public event Action<string> OnReceivePurchaseDetail = delegate { };

		public void ReceivePurchaseDetail(string json)
		{
			OnReceivePurchaseDetail(json);
		}

		public void ReceiveScreenShotShareSNS(bool success)
		{
			OnScreenShotShareSNS(success);
		}
	}
}

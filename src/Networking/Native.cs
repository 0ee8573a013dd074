using System.Globalization;

namespace President
{
	/// <summary>
	/// Entry to the device side: Instance is the platform's INative bridge, and the static members
	/// are the calls the game makes without one at hand.
	/// This build runs on no phone, so the bridge is AndroidNative with nothing behind it (see
	/// there): the store sells nothing, no push, share, achievement or analytics service answers.
	/// </summary>
	public static class Native
	{
		/// <summary>
		/// Account kinds as the server numbers them (President.Models.AccountType).
		/// </summary>
		public enum AccountType
		{
			GUEST = 0,
			EMAIL = 3,
			GOOGLE = 4,
		}

		private static INative s_instance;

		public static INative Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new AndroidNative();
				}
				return s_instance;
			}
		}

		public static bool isAndroid
		{
			get
			{
#if UNITY_ANDROID
				return true;
#else
				return false;
#endif
			}
		}

		/// <summary>
		/// The system locale in the device's form, e.g. "ja_JP".
		/// </summary>
		public static string GetSystemLocale()
		{
			return Instance.getSystemLocale();
		}

		/// <summary>
		/// The store the application was installed from, sent with purchase checks.
		/// </summary>
		public static string GetMarketType()
		{
			return "google";
		}

		/// <summary>
		/// Asks the store to sell productId. A completed purchase is reported through
		/// NativeReceiver.OnBuyItem; this build has no store, so none is ever reported.
		/// </summary>
		public static void RequestPurchase(string name, string productId, string requestPage)
		{
			Instance.print(string.Format("purchase of {0} ({1}) from {2}: no store on this device", productId, name, requestPage));
		}

		/// <summary>
		/// Asks the store for purchases paid but not yet delivered; none exist without a store.
		/// </summary>
		public static void restorePurchasedItem(bool error)
		{
		}

		public static void TrackAdjustRegistrationEvent(string customParameterJson)
		{
			Instance.trackAdjustRegistrationEvent(customParameterJson);
		}

		public static void SendIdfaOrAdidWithUid(string userId, bool debugFlg)
		{
			Instance.sendIdfaOrAdidWithUid(userId, debugFlg);
		}

		/// <summary>
		/// Posts to an SNS application (package) or, without it, its store page.
		/// </summary>
		public static void PostSNS(string package, string url, string storeUrl)
		{
			if (!Instance.isInstallPackage(package))
			{
				UnityEngine.Application.OpenURL(storeUrl);
			}
		}
	}
}

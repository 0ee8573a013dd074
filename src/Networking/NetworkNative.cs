using President.App;
using President.Networking;

namespace President
{
	/// <summary>
	/// Device calls about the connection: identity and the server the device side talks to.
	/// </summary>
	public static class NetworkNative
	{
		public static void setSidToken(string token)
		{
			Native.Instance.setSidToken(token);
		}

		/// <summary>
		/// Gives the device side the API host of the player's region and the asset host, for its
		/// own requests (purchase delivery).
		/// </summary>
		public static void setHost()
		{
			var credentials = Credentials.Instance;
			var prefs = Main.Instance.playerPrefsModel;
			Native.Instance.setHost(credentials.http + prefs.region + "." + credentials.apiHost, credentials.assetHost);
		}

		public static bool checkReferrerSendToAppBrowser()
		{
			return Native.Instance.checkReferrerSendToAppBrowser();
		}

		public static bool createRegistrationId()
		{
			return Native.Instance.createRegistrationId();
		}

		public static string getNativeVersionName()
		{
			return Native.Instance.getNativeVersionName();
		}

		public static string getUniqueDeviceId()
		{
			return Native.Instance.getUniqueDeviceId();
		}

		public static bool publishInstallToFacebook()
		{
			return Native.Instance.publishInstallToFacebook();
		}
	}
}

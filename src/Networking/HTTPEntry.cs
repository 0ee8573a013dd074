namespace President.Networking
{
	/// <summary>
	/// Identity of the installed application, sent to the server with web-view requests.
	/// </summary>
	public static class HTTPEntry
	{
		/// <summary>
		/// The application's package name, the id its store page (Env.StoreUrl) is published
		/// under.
		/// </summary>
		public static string GetPackageName()
		{
			return AndroidNative.packageName;
		}
	}
}

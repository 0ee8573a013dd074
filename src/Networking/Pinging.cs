namespace President.Networking
{
	/// <summary>
	/// Checking whether the network can be reached when a request fails.
	/// </summary>
	public static class Pinging
	{
		/// <summary>
		/// NETWORK: the network could not be reached, so sending again is of no use.
		/// </summary>
		public enum Result
		{
			NONE,
			NETWORK,
		}
	}
}

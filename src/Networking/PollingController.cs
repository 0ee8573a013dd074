namespace President.Networking
{
	/// <summary>
	/// Runs the periodic requests to the server as coroutines of its own; StopPolling ends all of
	/// them (the game stops polling while it sleeps).
	/// </summary>
	public class PollingController : SingletonBehaviour<PollingController>
	{
		public void StopPolling()
		{
			StopAllCoroutines();
		}
	}
}

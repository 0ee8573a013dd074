using President.Models;

namespace President.App
{
	/// <summary>
	/// Debug hook that Main.Setup runs on every freshly set up single-play session. With the
	/// debug switches off it leaves the session as it is.
	/// </summary>
	public static class DebugMain
	{
		public static void DebugSetup(Session session)
		{
		}
	}
}

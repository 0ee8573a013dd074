// The stand-in for the game's server (see GameServer).
using System;
using System.Threading;

namespace President.Server
{
	public static class Program
	{
		/// <summary>
		/// Serves until Ctrl+C. The address is the server setting: PRESIDENT_SERVER, else the
		/// "server" entry of Resources/Settings/server.json (found from the current directory up).
		/// </summary>
		public static int Main(string[] args)
		{
			var server = new GameServer();
			server.Start();
			Console.WriteLine("game server stand-in listening on " + server.baseUrl);

			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using President.Networking;
using President.Player;
using President.Server;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The start of the game as the Player runs it: the game server stand-in in this process on a
	/// free port, the Player's scenes, and Main booted through the frame loop by a new user who taps
	/// Start on the title and skips the opening movie.
	/// </summary>
	public class StartTests : IDisposable
	{
		readonly GameServer m_server;
		readonly string m_folder;

		public StartTests()
		{
			Engine.Reset();
			m_folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "president-start-" + Guid.NewGuid().ToString("N"))).FullName;
			Engine.persistentDataPath = Directory.CreateDirectory(Path.Combine(m_folder, "persistent")).FullName;
			Engine.temporaryCachePath = Directory.CreateDirectory(Path.Combine(m_folder, "cache")).FullName;

			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var url = "http://" + IPAddress.Loopback + ":" + port;
			Environment.SetEnvironmentVariable(Credentials.SETTING_ENVIRONMENT_VARIABLE, url);
			m_server = new GameServer(url);
			m_server.Start();
		}

		public void Dispose()
		{
			m_server.Stop();
			Environment.SetEnvironmentVariable(Credentials.SETTING_ENVIRONMENT_VARIABLE, null);
			// The game booted through turns the asset indexes' auto update on; the next test starts
			// without it, as a new process would.
			Singleton<AssetVersionManager>.Reset();
			Engine.Reset();
			Engine.persistentDataPath = null;
			Engine.temporaryCachePath = null;
			Directory.Delete(m_folder, true);
		}

		[Fact]
		public void NewUserBootsPastTitleAndLogsIn()
		{
			Scenes.Register();
			var fingers = new Fingers(new StringReader("wait 150\ntap StartButton\nwait 200\ntap SkipButton\n"));
			fingers.Start();
			Application.LoadLevel(Scenes.MAIN);

			// The boot runs through to the game: no login bonus is due, so LoginBonusState goes
			// straight on to InGameState.
			const string FURTHEST = "InGameState";
			var states = new List<string>();
			var clock = Stopwatch.StartNew();
			for (int frame = 0; frame < 3000 && clock.Elapsed.TotalSeconds < 60 && !states.Contains(FURTHEST); frame++)
			{
				fingers.Apply();
				Engine.Step();
				var state = Scenes.CurrentMainState();
				if (state != null && (states.Count == 0 || states[states.Count - 1] != state))
				{
					states.Add(state);
				}
			}

			var seen = string.Join(" -> ", states);
			foreach (var expected in new[] { "BootState", "TitleState", "PseudoOpeningState", "StartingState", "LoginBonusState", FURTHEST })
			{
				Assert.True(states.Contains(expected), "the boot did not reach " + expected + ": " + seen);
			}
			Assert.Equal(new[] { "BootState", "TitleState", "PseudoOpeningState", "StartingState", "LoginBonusState", FURTHEST }, states.ToArray());
		}
	}
}

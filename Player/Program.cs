// The start of the game: a console program that does Unity's part and no more. It registers the
// scenes with the Unity stand-in, loads "main" (or, with "tests", the scene of the in-game test
// runner), runs frames headless and prints each main state entered and each panel opened and
// closed. Standard input is the player's fingers (see Fingers).
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static class Program
	{
		const string USAGE =
			"usage: Player [tests] [--frames N] [--seconds S] [--realtime]\n" +
			"  tests       run the in-game test suites (src/Tests) instead of the game\n" +
			"  --frames N  stop after N frames (default 900, 30 s of game time)\n" +
			"  --seconds S stop after S seconds of wall-clock time\n" +
			"  --realtime  run frames at the pace of the wall clock\n" +
			"standard input: one command a line: tap NAME | text STRING | key NAME | wait N";

		public static int Main(string[] args)
		{
			bool tests = false;
			int frames = 0;
			double seconds = 0;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "tests":
						tests = true;
						break;
					case "--frames":
						if (++i >= args.Length || !int.TryParse(args[i], out frames)) return Usage();
						break;
					case "--seconds":
						if (++i >= args.Length || !double.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return Usage();
						break;
					case "--realtime":
						Engine.realTime = true;
						break;
					default:
						return Usage();
				}
			}
			if (frames <= 0 && seconds <= 0)
			{
				frames = 900;
			}

			Scenes.Register();
			var fingers = new Fingers(Console.In);
			fingers.Start();

			Application.LoadLevel(tests ? Scenes.TESTS : Scenes.MAIN);

			var clock = Stopwatch.StartNew();
			string lastState = null;
			for (int frame = 0; ; frame++)
			{
				if (frames > 0 && frame >= frames) break;
				if (seconds > 0 && clock.Elapsed.TotalSeconds >= seconds) break;
				if (Engine.quitRequested) break;

				fingers.Apply();
				Engine.Step();
				WatchPanels();

				var state = Scenes.CurrentMainState();
				if (state != lastState)
				{
					Console.WriteLine("frame {0}: {1}", Time.frameCount, state ?? "(no main state)");
					lastState = state;
				}
			}
			Console.WriteLine("stopped after {0} frames, {1:0.0} s", Time.frameCount, clock.Elapsed.TotalSeconds);
			// The app quits: its scripts get OnApplicationQuit (Main keeps the player prefs).
			if (!Engine.quitRequested)
			{
				Application.Quit();
				Engine.Step();
			}
			return 0;
		}

		static UnityEngine.Object s_panelManager;

		/// <summary>
		/// Prints each panel that the game's PanelManager opens or discards.
		/// </summary>
		static void WatchPanels()
		{
			if (s_panelManager != null) return;
			var type = Type.GetType("President.Views.PanelManager, President");
			if (type == null) return;
			s_panelManager = UnityEngine.Object.FindObjectOfType(type);
			if (s_panelManager == null) return;
			Watch(type.GetEvent("OnPanelShow"), "PanelShown");
			Watch(type.GetEvent("OnPanelHide"), "PanelClosed");
		}

		static void Watch(EventInfo evt, string handler)
		{
			var method = typeof(Program).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Static);
			evt.AddEventHandler(s_panelManager, Delegate.CreateDelegate(evt.EventHandlerType, method));
		}

		static void PanelShown(Component panel)
		{
			Console.WriteLine("frame {0}: panel {1} opens", Time.frameCount, panel.name);
		}

		static void PanelClosed(Component panel)
		{
			Console.WriteLine("frame {0}: panel {1} closed", Time.frameCount, panel.name);
		}

		static int Usage()
		{
			Console.Error.WriteLine(USAGE);
			return 2;
		}
	}
}

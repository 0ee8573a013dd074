// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

namespace President.Server
{
	/// <summary>
	/// What an operator of the server would set: the tournaments held (each runs for its "days"
	/// from the start of the current day), the computer's mayors met in practice and when no other
	/// player waits, the gold packs on sale, the serial codes it knows, the storages' sizes a new
	/// player starts with and whether the service has ended. Read from settings.json beside the program, or from the file PRESIDENT_SERVER_SETTINGS
	/// names.
	/// </summary>
	public static class Settings
	{
		private static Dictionary<string, object> s_settings;

		public static Dictionary<string, object> all
		{
			get
			{
				if (s_settings == null)
				{
					var path = Environment.GetEnvironmentVariable("PRESIDENT_SERVER_SETTINGS");
					if (string.IsNullOrEmpty(path))
					{
						path = Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "settings.json");
					}
					s_settings = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(path));
				}
				return s_settings;
			}
		}

		public static List<Dictionary<string, object>> List(string key)
		{
			var list = new List<Dictionary<string, object>>();
			object value;
			if (all.TryGetValue(key, out value) && value is List<object>)
			{
				foreach (var item in (List<object>)value)
				{
					list.Add((Dictionary<string, object>)item);
				}
			}
			return list;
		}

		public static bool Flag(string key)
		{
			object value;
			return all.TryGetValue(key, out value) && value is bool && (bool)value;
		}
	}
}

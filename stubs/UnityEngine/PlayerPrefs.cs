// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Key/value settings kept in the file "playerprefs.txt" in Engine.playerPrefsPath; every change
	/// is written at once. One line per key: type letter (s, i, f), tab, escaped key, tab, escaped value.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		/// <summary>
		/// Every call takes this lock, so any thread may read or write the settings in this stub.
		/// Unity's PlayerPrefs throws when called from any thread but the main one.
		/// </summary>
		static readonly object s_lock = new object();

		static string FilePath { get { return Path.Combine(Engine.playerPrefsPath, "playerprefs.txt"); } }

		internal static void Unload()
		{
			lock (s_lock) s_values = null;
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				var values = new Dictionary<string, object>();
				var path = FilePath;
				if (File.Exists(path)) {
					foreach (var line in File.ReadAllLines(path, Encoding.UTF8)) {
						var parts = line.Split('\t');
						if (parts.Length != 3) continue;
						var key = Unescape(parts[1]);
						var text = Unescape(parts[2]);
						switch (parts[0]) {
							case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
							case "f": values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
							default: values[key] = text; break;
						}
					}
				}
				s_values = values;
				return values;
			}
		}

		static void Write()
		{
			var sb = new StringBuilder();
			foreach (var pair in s_values) {
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			Directory.CreateDirectory(Engine.playerPrefsPath);
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			lock (s_lock) {
				Values[key] = value;
				Write();
			}
		}

		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue)
		{
			lock (s_lock) {
				object v;
				return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			lock (s_lock) {
				object v;
				return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
			}
		}

		public static bool HasKey(string key)
		{
			lock (s_lock) return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock) {
				if (Values.Remove(key)) Write();
			}
		}

		/// <summary>Changes are written as they are made; Save writes the file again.</summary>
		public static void Save()
		{
			lock (s_lock) {
				if (Values != null) Write();
			}
		}
	}
}

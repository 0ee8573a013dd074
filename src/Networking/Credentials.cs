using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace President.Networking
{
	/// <summary>
	/// Where the client's requests go. The values come from the server setting: the environment
	/// variable PRESIDENT_SERVER when it is set, else the "server" entry of
	/// Resources/Settings/server.json (for example "http://127.0.0.1:8765"). The game server stand-in
	/// (stubs/Server) reads the same setting.
	/// Api URLs are http + region + "." + apiHost + path. http is the server's base URL with a
	/// trailing "/", so the region-and-host part becomes the first path segment
	/// (http://127.0.0.1:8765/near.api/users/login) and no per-region host name has to resolve.
	/// Assets are fetched from http://assetHost/assets/..., assetHost being the server's host:port.
	/// </summary>
	public class Credentials : SingletonBehaviour<Credentials>, ICredentials
	{
		public enum HostType
		{
			DEFAULT,
			STAGING_AWS20,
		}

		public const string SETTING_ENVIRONMENT_VARIABLE = "PRESIDENT_SERVER";
		public const string SETTING_RESOURCE = "Settings/server";
		public const string SETTING_KEY = "server";

		[SerializeField]
		private string m_http;
		[SerializeField]
		private string m_apiHost;
		[SerializeField]
		private string m_assetHost;
		[SerializeField]
		private HostType m_hostType = HostType.DEFAULT;
		[SerializeField]
		private bool m_dontEncrypt = true;

		public string http { get { Load(); return m_http; } }
		public string apiHost { get { Load(); return m_apiHost; } }
		public string assetHost { get { Load(); return m_assetHost; } }
		public HostType hostType { get { return m_hostType; } }
		public bool dontEncrypt { get { return m_dontEncrypt; } }

		/// <summary>
		/// The server's base URL from the setting, without a trailing "/".
		/// </summary>
		public static string ReadServerSetting()
		{
			var server = Environment.GetEnvironmentVariable(SETTING_ENVIRONMENT_VARIABLE);
			if (string.IsNullOrEmpty(server))
			{
				var asset = Resources.Load(SETTING_RESOURCE) as TextAsset;
				if (asset == null)
				{
					throw new InvalidOperationException("no server setting: set " + SETTING_ENVIRONMENT_VARIABLE + " or provide Resources/" + SETTING_RESOURCE + ".json");
				}
				var setting = Json.Deserialize(asset.text) as Dictionary<string, object>;
				server = setting[SETTING_KEY] as string;
			}
			return server.TrimEnd('/');
		}

		/// <summary>
		/// Fields set on the component are kept; empty ones are filled from the setting once.
		/// </summary>
		private void Load()
		{
			if (!string.IsNullOrEmpty(m_http) && !string.IsNullOrEmpty(m_apiHost) && !string.IsNullOrEmpty(m_assetHost))
			{
				return;
			}
			var server = ReadServerSetting();
			var uri = new Uri(server);
			if (string.IsNullOrEmpty(m_http))
			{
				m_http = server + "/";
			}
			if (string.IsNullOrEmpty(m_apiHost))
			{
				m_apiHost = "api";
			}
			if (string.IsNullOrEmpty(m_assetHost))
			{
				m_assetHost = uri.Authority;
			}
		}
	}
}

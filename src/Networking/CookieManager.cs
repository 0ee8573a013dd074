using System;
using UnityEngine;

namespace President.Networking
{
	/// <summary>
	/// Keeps the session cookie the server sets ("pt=..."), in PlayerPrefs so it survives a
	/// restart. ApiRequester sends it with every request and stores a new one from Set-Cookie; web
	/// views get the pt value set on their own cookie store.
	/// </summary>
	public static class CookieManager
	{
		private const string PREFS_KEY = "COOKIE";
		private const string PT_COOKIE_NAME = "pt";

		/// <summary>
		/// The stored cookie as sent in a Cookie header, or an empty string.
		/// </summary>
		public static string GetCookie()
		{
			return PlayerPrefs.GetString(PREFS_KEY, string.Empty);
		}

		/// <summary>
		/// An empty string forgets the cookie, so the next request starts a new session.
		/// </summary>
		public static void SetCookie(string cookie)
		{
			PlayerPrefs.SetString(PREFS_KEY, cookie ?? string.Empty);
			PlayerPrefs.Save();
		}

		public static bool HasCookie()
		{
			return !string.IsNullOrEmpty(GetCookie());
		}

		public static string getPtCookieName()
		{
			return PT_COOKIE_NAME;
		}

		/// <summary>
		/// The value of the pt entry of the stored cookie, or an empty string.
		/// </summary>
		public static string GetPtCookieValue()
		{
			foreach (var part in GetCookie().Split(';'))
			{
				var pair = part.Trim();
				if (pair.StartsWith(PT_COOKIE_NAME + "="))
				{
					return pair.Substring(PT_COOKIE_NAME.Length + 1);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Takes the name=value part of a Set-Cookie header and keeps it when it is the pt cookie.
		/// </summary>
		public static void StoreFromSetCookie(string setCookie)
		{
			if (string.IsNullOrEmpty(setCookie))
			{
				return;
			}
			var pair = setCookie.Split(';')[0].Trim();
			if (pair.StartsWith(PT_COOKIE_NAME + "="))
			{
				SetCookie(pair);
			}
		}
	}
}

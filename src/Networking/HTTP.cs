using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace President.Networking
{
	/// <summary>
	/// Sends raw HTTP requests through WWW on the frame loop; callbacks run on the main thread.
	/// Retry delays of ApiRequestRetryer are scheduled on this object too.
	/// </summary>
	public class HTTP : SingletonBehaviour<HTTP>
	{
		private int m_running;

		public bool isWorking
		{
			get { return m_running > 0; }
		}

		/// <summary>
		/// POSTs body to url. The callback gets the transport error (null when the server
		/// answered 2xx), the response text and the response headers (never null).
		/// </summary>
		public Coroutine Post(string url, byte[] body, Dictionary<string, string> headers, Action<string, string, Dictionary<string, string>> callback)
		{
			++m_running;
			return StartCoroutine(_Post(url, body, headers, callback));
		}

		private IEnumerator _Post(string url, byte[] body, Dictionary<string, string> headers, Action<string, string, Dictionary<string, string>> callback)
		{
			var www = new WWW(url, body, headers);
			yield return www;

			--m_running;

			var responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (www.responseHeaders != null)
			{
				foreach (var pair in www.responseHeaders)
				{
					responseHeaders[pair.Key] = pair.Value;
				}
			}

			var error = www.error;
			var text = string.IsNullOrEmpty(error) ? www.text : null;
			www.Dispose();

			callback(string.IsNullOrEmpty(error) ? null : error, text, responseHeaders);
		}
	}
}

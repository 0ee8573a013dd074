// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// A web request made at construction: http(s) through HttpClient (GET, or POST when data is
	/// given), file:// and plain paths read from disk. Poll isDone or yield it.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		readonly Task m_task;
		byte[] m_bytes;
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			Interlocked.Increment(ref Engine.s_pendingRequests);
			m_task = Run(url, postData, headers);
		}

		async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			await Task.Yield();
			try {
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
					var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null) request.Content = new ByteArrayContent(postData);
					if (headers != null) {
						foreach (var h in headers) {
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) {
								request.Content.Headers.Remove(h.Key);
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
					}
					using (var response = await s_client.SendAsync(request).ConfigureAwait(false)) {
						var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						result["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
						foreach (var h in response.Headers) result[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (var h in response.Content.Headers) result[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						m_headers = result;
						if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} else {
					string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring("file://".Length) : url;
					if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
					else m_error = "Couldn't open file " + path;
				}
			} catch (Exception e) {
				m_error = e.Message;
			}
			if (m_bytes == null) m_bytes = new byte[0];
			Interlocked.Decrement(ref Engine.s_pendingRequests);
		}

		public bool isDone { get { return m_task.IsCompleted; } }

		/// <summary>The error, or null when the request succeeded (null while running).</summary>
		public string error { get { return isDone ? m_error : null; } }

		public string text { get { return isDone ? Encoding.UTF8.GetString(m_bytes) : string.Empty; } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? m_headers : new Dictionary<string, string>(); } }

		/// <summary>A blank clip holding the downloaded bytes; nothing plays.</summary>
		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			// Both flags are ignored in this stub, whereas Unity uses them to make a 3D clip or a
			// streamed clip.
			var clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(m_url);
			return clip;
		}

		/// <summary>
		/// The body is empty in this stub, so the request keeps running and its data is kept,
		/// whereas Unity's Dispose stops a download in progress and frees what it holds.
		/// </summary>
		public void Dispose()
		{
		}
	}
}

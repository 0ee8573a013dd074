// Stand-in for BestHTTP's HTTPRequest, written from the callers (AssetDownloader): a request to a
// Uri that is really sent through System.Net.Http on a worker thread; its callback
// (request, response) is delivered on the main thread from the frame loop (HTTPUpdateDelegator).
// A request may be sent again after it finished. When no answer arrives the callback gets a null
// response, State is Error and Exception holds the cause (the SocketException itself when the
// connection could not be made).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace BestHTTP
{
	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPRequest
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly Uri m_uri;
		readonly HTTPMethods m_method;
		readonly OnRequestFinishedDelegate m_callback;
		volatile HTTPRequestStates m_state = HTTPRequestStates.Initial;
		Exception m_exception;

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			m_uri = uri;
			m_method = methodType;
			m_callback = callback;
		}

		public HTTPRequestStates State { get { return m_state; } }

		/// <summary>Why the last send got no answer, or null.</summary>
		public Exception Exception { get { return m_exception; } }

		public HTTPRequest Send()
		{
			HTTPUpdateDelegator.EnsureRunning();
			m_state = HTTPRequestStates.Processing;
			m_exception = null;
			Task.Run(Run);
			return this;
		}

		async Task Run()
		{
			HTTPResponse response = null;
			Exception error = null;
			try
			{
				using (var message = new HttpRequestMessage(ToHttpMethod(m_method), m_uri))
				using (var answer = await s_client.SendAsync(message).ConfigureAwait(false))
				{
					byte[] data = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
					foreach (var header in answer.Headers)
					{
						AddHeader(headers, header.Key, header.Value);
					}
					foreach (var header in answer.Content.Headers)
					{
						AddHeader(headers, header.Key, header.Value);
					}
					response = new HTTPResponse((int)answer.StatusCode, data, headers);
				}
			}
			catch (Exception e)
			{
				error = e;
				for (Exception inner = e; inner != null; inner = inner.InnerException)
				{
					if (inner is SocketException)
					{
						error = inner;
						break;
					}
				}
			}

			HTTPUpdateDelegator.Post(() =>
			{
				m_exception = error;
				m_state = error == null ? HTTPRequestStates.Finished : HTTPRequestStates.Error;
				if (m_callback != null)
				{
					m_callback(this, response);
				}
			});
		}

		static void AddHeader(Dictionary<string, List<string>> headers, string name, IEnumerable<string> values)
		{
			List<string> list;
			if (!headers.TryGetValue(name, out list))
			{
				list = new List<string>();
				headers[name] = list;
			}
			list.AddRange(values);
		}

		static HttpMethod ToHttpMethod(HTTPMethods method)
		{
			switch (method)
			{
				case HTTPMethods.Get:
					return HttpMethod.Get;
				default:
					throw new NotSupportedException(method.ToString());
			}
		}
	}
}

// Stand-in for BestHTTP's HTTPResponse, written from the callers (AssetDownloader): the status,
// the body as bytes and as text, and the response headers.
using System;
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
	public class HTTPResponse
	{
		readonly int m_statusCode;
		readonly byte[] m_data;
		readonly Dictionary<string, List<string>> m_headers;
		string m_dataAsText;

		internal HTTPResponse(int statusCode, byte[] data, Dictionary<string, List<string>> headers)
		{
			m_statusCode = statusCode;
			m_data = data;
			m_headers = headers;
		}

		/// <summary>True for a 2xx status and for 304 Not Modified.</summary>
		public bool IsSuccessful
		{
			get { return (m_statusCode >= 200 && m_statusCode < 300) || m_statusCode == 304; }
		}

		public byte[] Data { get { return m_data; } }

		/// <summary>The body decoded as UTF-8.</summary>
		public string DataAsText
		{
			get
			{
				if (m_dataAsText == null)
				{
					m_dataAsText = m_data == null ? string.Empty : Encoding.UTF8.GetString(m_data);
				}
				return m_dataAsText;
			}
		}

		/// <summary>The first value of the header (name compared case-insensitively), or null.</summary>
		public string GetFirstHeaderValue(string name)
		{
			List<string> values;
			if (m_headers != null && m_headers.TryGetValue(name, out values) && values.Count > 0)
			{
				return values[0];
			}
			return null;
		}
	}
}

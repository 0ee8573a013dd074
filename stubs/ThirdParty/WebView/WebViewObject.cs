// Stand-in for the web view plugin's WebViewObject component (a native device view), written from
// the callers (PanelWebView, WebViewState). There is no web view here: it keeps what it is told
// (callback, URL, visibility, margins, headers, cookies, activity and scripts) and shows nothing,
// so no page event ever reaches the callback.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_callback;
	string m_url;
	bool m_visibility;
	int m_marginLeft, m_marginTop, m_marginRight, m_marginBottom;
	readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
	readonly List<string[]> m_cookies = new List<string[]>();
	readonly List<string> m_scripts = new List<string>();
	string m_activityPrefix, m_activityPackage, m_activityClass;

	public void Init(Action<string> cb = null)
	{
		m_callback = cb;
	}

	public void LoadURL(string url)
	{
		m_url = url;
	}

	public void SetVisibility(bool v)
	{
		m_visibility = v;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		m_marginLeft = left;
		m_marginTop = top;
		m_marginRight = right;
		m_marginBottom = bottom;
	}

	public void AddHeader(string headerKey, string headerValue)
	{
		m_headers[headerKey] = headerValue;
	}

	public void SetCookie(string host, string name, string value)
	{
		m_cookies.Add(new[] { host, name, value });
	}

	public void EvaluateJS(string js)
	{
		m_scripts.Add(js);
	}

	/// <summary>URLs starting with prefix are opened by the named activity of the package.</summary>
	public void SetWebViewActivivty(string prefix, string packageName, string activityName)
	{
		m_activityPrefix = prefix;
		m_activityPackage = packageName;
		m_activityClass = activityName;
	}
}

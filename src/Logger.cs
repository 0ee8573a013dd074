using System.Diagnostics;

/// <summary>
/// Tagged logger over UnityEngine.Debug. Each line starts with the tag, and only tags that
/// Logging.target lets through are written.
/// </summary>
public class Logger
{
	readonly string m_tag;

	public Logger(string tag)
	{
		m_tag = tag;
	}

	public void Debug(string format, params object[] args)
	{
		if (Logging.IsTarget(m_tag))
		{
			UnityEngine.Debug.Log(Format(format, args));
		}
	}

	public void Info(string format, params object[] args)
	{
		if (Logging.IsTarget(m_tag))
		{
			UnityEngine.Debug.Log(Format(format, args));
		}
	}

	public void Error(string format, params object[] args)
	{
		if (Logging.IsTarget(m_tag))
		{
			UnityEngine.Debug.LogError(Format(format, args));
		}
	}

	/// <summary>
	/// Written only in editor builds (UNITY_EDITOR); elsewhere the call is compiled away.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void EditorLog(string message)
	{
		UnityEngine.Debug.Log(message);
	}

	/// <summary>
	/// Without arguments the text is written as given, so braces in it need no escaping.
	/// </summary>
	string Format(string format, object[] args)
	{
		var message = (args == null || args.Length == 0) ? format : string.Format(format, args);
		return "[" + m_tag + "] " + message;
	}
}

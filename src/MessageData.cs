using System;

/// <summary>
/// The texts of one language, indexed by Message.Common_msg value (LocalizedTextManager keeps one
/// per language).
/// </summary>
[Serializable]
public class MessageData
{
	public enum LANGUAGE
	{
		JAPAN,
		ENGLISH,
		CHINESE,
		TAIWAN,
		KOREAN,
	}

	public LANGUAGE language;
	public string[] messages;

	/// <summary>
	/// defaultValue when the table has no text at that index.
	/// </summary>
	public string GetString(int id, string defaultValue)
	{
		if (messages == null || id < 0 || id >= messages.Length)
		{
			return defaultValue;
		}
		return messages[id];
	}
}

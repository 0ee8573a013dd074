using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Turns emoticon tags in a text (&lt;emoticon name=NAME/&gt;, as the message log sends them)
/// into room in the text where the emoticon picture goes, scale times the size of a character
/// of the TextMesh. The pictures are art and are not part of the program, so only the room is
/// made: one full-width space per emoticon.
/// </summary>
public static class EmoticonManager
{
	private static readonly Regex s_tag = new Regex("<emoticon\\s+name\\s*=\\s*\"?([^\"/>\\s]*)\"?\\s*/>");
	private const string EMOTICON_SPACE = "\u3000";

	public static string ConvertEmoticonText(TextMesh textMesh, string text, float scale)
	{
		bool includeEmoticon;
		return ConvertEmoticonText(textMesh, text, out includeEmoticon, scale);
	}

	public static string ConvertEmoticonText(TextMesh textMesh, string text, out bool includeEmoticon, float scale)
	{
		includeEmoticon = false;
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		includeEmoticon = s_tag.IsMatch(text);
		return s_tag.Replace(text, EMOTICON_SPACE);
	}
}

/*
 * Extension helpers for text components. The TextMesh SetText goes through an attached
 * TextMeshHelper when present, so outlines and line breaks stay in step.
 */
using UnityEngine;
using President.UI;
using System.Linq;

internal static class TextMeshHelperExtensions
{
	public static void SetText(this TextMesh text, string str)
	{
		var tmh = text.GetComponent<TextMeshHelper>();
		if (tmh) {
			tmh.SetText(str);
		}
		else {
			text.text = str;
		}
	}

	public static int GetTextLineNum(this TextMesh text, string str)
	{
		var lineBreak = text.GetComponent<LineBreak>();
		if (lineBreak) {
			str = lineBreak.GetProcessedText(str, int.MaxValue);
		}
		// Counts newline characters after LineBreak processing, so a single-line string returns 0.
		return str.ToString().Count(c => c == '\n');
	}

	public static void SetText(this tk2dTextMesh text, string str)
	{
		text.text = str;
	}
}

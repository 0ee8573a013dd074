using System;
using UnityEngine;

/// <summary>
/// Opens the device's keyboard for a text and hands the result over when the player is done:
/// SUCCESS with the text (cut to info.text_length_max when set), or CANCELED.
/// </summary>
public class Keyboard : MonoBehaviour
{
	public enum RESULT
	{
		SUCCESS,
		CANCELED,
	}

	/// <summary>
	/// How the keyboard opens.
	/// </summary>
	public class OpenInfo
	{
		/// <summary>
		/// Longest text taken; 0 or less for no limit.
		/// </summary>
		public int text_length_max = 0;
	}

	public OpenInfo info = new OpenInfo();

	private string m_text = string.Empty;
	private TouchScreenKeyboard m_keyboard;
	private Action<RESULT, string> m_callback;

	/// <summary>
	/// The text the keyboard opens with.
	/// </summary>
	public void SetText(string text)
	{
		m_text = text ?? string.Empty;
	}

	public void Open(Action<RESULT, string> callback)
	{
		m_callback = callback;
		m_keyboard = TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default, false, false, false, false);
	}

	private void Update()
	{
		if (m_keyboard == null)
		{
			return;
		}
		if (m_keyboard.wasCanceled)
		{
			Finish(RESULT.CANCELED, m_text);
		}
		else if (m_keyboard.done)
		{
			var text = m_keyboard.text ?? string.Empty;
			if (info != null && info.text_length_max > 0 && text.Length > info.text_length_max)
			{
				text = text.Substring(0, info.text_length_max);
			}
			m_text = text;
			Finish(RESULT.SUCCESS, text);
		}
	}

	private void Finish(RESULT result, string text)
	{
		m_keyboard = null;
		var callback = m_callback;
		m_callback = null;
		if (callback != null)
		{
			callback(result, text);
		}
	}
}

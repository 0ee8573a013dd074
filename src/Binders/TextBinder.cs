using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
	/// <summary>
	/// Shows the value at m_targetPath as the text of its TextMesh (or tk2dTextMesh), formatted
	/// with m_format when one is set ("{0}"). Subclasses make the text otherwise (GetText).
	/// </summary>
	public class TextBinder : Binder
	{
		[SerializeField]
		protected string m_targetPath;

		[SerializeField]
		protected string m_format;

		protected TextMesh m_textMesh;
		protected tk2dTextMesh m_tk2dTextMesh;

		protected override void AwakeImpl()
		{
			m_textMesh = GetComponent<TextMesh>();
			m_tk2dTextMesh = GetComponent<tk2dTextMesh>();
		}

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		protected virtual string GetText()
		{
			var value = GetValue(m_targetPath);
			if (value == null)
			{
				return string.Empty;
			}
			return string.IsNullOrEmpty(m_format) ? value.ToString() : string.Format(m_format, value);
		}

		public override void Refresh()
		{
			var text = GetText();
			if (m_textMesh != null)
			{
				m_textMesh.SetText(text);
			}
			if (m_tk2dTextMesh != null)
			{
				m_tk2dTextMesh.SetText(text);
			}
		}
	}
}

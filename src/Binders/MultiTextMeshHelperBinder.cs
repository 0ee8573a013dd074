/*
 * Formats the value at m_targetPath with m_format and writes it to every TextMeshHelper on this
 * object, together with an outline color taken from m_colorTargetPath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
	public class MultiTextMeshHelperBinder : Binder
	{
		#region Constructors
		#endregion
		
		#region Fields
		[SerializeField]
		private string			m_targetPath;
		[SerializeField]
		private string			m_colorTargetPath;
		[SerializeField]
		private string			m_format			= "{0}";
		
		protected TextMeshHelper[] m_textMeshHelpers;
		#endregion

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
			yield return m_colorTargetPath;
		}

		protected override void AwakeImpl()
		{
			// Collected once, so helpers added later are not updated.
			m_textMeshHelpers  = GetComponents<TextMeshHelper>();
		}

		public void Set(string path, string format)
		{
			m_targetPath	= path;
			m_format		= format;
		}

		/// <summary>
		/// Overridable text builder; the default hands the raw value to string.Format, so "{0}"
		/// with 12 gives "12".
		/// </summary>
		protected virtual string GetText()
		{
			return string.Format(m_format, GetValue(m_targetPath));
		}

		public override void Refresh()
		{
			if (m_textMeshHelpers != null && m_textMeshHelpers.Length > 0)
			{
				string text = GetText();
				Color textColor = Color.white;
				// An empty color path gives a white outline.
				if (!string.IsNullOrEmpty(m_colorTargetPath))
				{
					textColor	= GetValue<Color>(m_colorTargetPath);
				}
				
				foreach (var textMeshHelper in m_textMeshHelpers)
				{
					// Helpers whose text already matches are skipped entirely, so their outline
					// color only changes together with the text.
					if (textMeshHelper.text != text)
					{
						textMeshHelper.SetText(text);
						
						textMeshHelper.outlineColor	= textColor;
						textMeshHelper.SetColor(textMeshHelper.textMesh.color);
					}
				}
			}
		}
	}
}

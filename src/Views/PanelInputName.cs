using UnityEngine;
using President.Binders;

namespace President.Views
{
	/// <summary>
	/// The tutorial's panel where the player names themself. The input button opens the
	/// keyboard; the text entered is shown and sent to the view model's OnInput. OK sends OnOk
	/// once a name has been entered.
	/// </summary>
	[UnselectGrid]
	public class PanelInputName : BasicPanel
	{
		[SerializeField]
		private TextMesh m_inputText;

		/// <summary>
		/// Longest name taken; 0 for no limit.
		/// </summary>
		[SerializeField]
		private int m_nameLengthMax = 0;

		private Keyboard m_keyboard;
		private string m_name = string.Empty;

		protected override void Start()
		{
			var target = m_inputText != null ? m_inputText.gameObject : gameObject;
			m_keyboard = target.AddComponent<Keyboard>();
			m_keyboard.info = new Keyboard.OpenInfo();
			m_keyboard.info.text_length_max = m_nameLengthMax;
			base.Start();
		}

		/// <summary>
		/// The input button.
		/// </summary>
		public void OnInputName()
		{
			m_keyboard.SetText(m_name);
			m_keyboard.Open(OnKeyboardResult);
		}

		/// <summary>
		/// The OK button; does nothing until a name is entered.
		/// </summary>
		protected void OnOkName()
		{
			if (string.IsNullOrEmpty(m_name))
			{
				return;
			}
			var context = GetComponent<BindingContext>();
			if (context != null)
			{
				context.Invoke("OnOk");
			}
		}

		private void OnKeyboardResult(Keyboard.RESULT result, string text)
		{
			if (result != Keyboard.RESULT.SUCCESS)
			{
				return;
			}
			m_name = (text ?? string.Empty).Trim();
			if (m_inputText != null)
			{
				m_inputText.SetText(m_name);
			}
			var context = GetComponent<BindingContext>();
			if (context != null)
			{
				context.Invoke("OnInput", m_name);
			}
		}
	}
}

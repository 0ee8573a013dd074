/*
 * Types out a speech bubble message one character at a time. SetText can trim the text to a line
 * budget, then resets the meshes, converts emoticons, parses the text as MarkupText and starts a
 * named iTween from 0 to its length. Each tween update calls UpdateHandler, which shows the first
 * n characters and sets the animator's lineNum. Completion calls SkipSpeech, which marks the
 * speech finished, shows the next icon and raises OnComplete. Disabling the object stops the tween
 * and finishes any speech in progress.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;

public class TextSpeechBox : MonoBehaviour {

		/// <summary>
		/// SetText fills this with the parsed message, and UpdateHandler reads it, so SetText must
		/// run first.
		/// </summary>
		private President.UI.MarkupText Text;

	[SerializeField]
	public bool emoticonEnabled = false;

	/// <summary>
	/// This is the character count of the parsed text, which is also the tween's end value.
	/// </summary>
	public int Length;

	[SerializeField] private TextMesh m_textMesh;
	[SerializeField] private TextMesh m_emoticonTextMesh;
	[SerializeField] private bool	m_includeEmoticon;

	[SerializeField] private GameObject m_rightEdge;
	[SerializeField] private GameObject m_leftEdge;
	[SerializeField] private GameObject m_nextIcon;

	/// <summary>
	/// Tween time is Length times this value, so 40 characters at 0.1 take 4 seconds.
	/// </summary>
	[SerializeField] private float m_charPerSec = 0.1f;
	[SerializeField] private float m_delay	= 0;
	[SerializeField] private int m_offsetLineNum = 0;
	/// <summary>
	/// lineNum is measured on the text with this many characters beyond the ones shown.
	/// </summary>
	[SerializeField] private int beforeWordsAnime = 0;

	[SerializeField] private bool m_isPlaySound = true;

	[SerializeField] private bool m_trimText = true;
	[SerializeField] private int m_maxCharasPerLine = 20;
	[SerializeField] private int m_maxLines = 4;

	public event Action OnComplete;
	public bool isSpeech
	{
		get;
		private set;
	}

	private Animator m_animator;

	/// <summary>
	/// This holds the last character count shown.
	/// </summary>
	int m_lastValue;

	bool	m_dontWait = false;
	StringBuilder	m_builder = new StringBuilder();
	StringBuilder	m_tempBuilder = new StringBuilder();

	private TextMesh targetTextMesh{
		// The emoticon mesh is used only when the converted text contained emoticons.
		get{ return m_includeEmoticon ? m_emoticonTextMesh : m_textMesh; }
	}

	void OnDisable()
	{
		// Stopping here and then calling SkipSpeech means OnComplete still fires when the box is
		// hidden mid-speech.
		iTween.Stop(gameObject, "speech");
		if (isSpeech)
			SkipSpeech();
	}

	private string TrimText(string text)
	{
		var resizer = m_textMesh.GetComponent<President.UI.LineBreak>();
		if (resizer != null) {
			// LineBreak wraps the text to m_maxLines and inserts textLines minus 1 breaks, so the
			// breaks are subtracted before comparing with the original length.
			var newText = resizer.GetProcessedText(text, m_maxLines);

			// If text length differs, it was trimmed
			if (newText.Length - (resizer.textLines - 1) != text.Length) {

				// Calc "..." width
				resizer.GetProcessedText("...", int.MaxValue);
				// The width of "..." is measured first, and characters are then dropped from the
				// end until their combined width covers it; if "..." is 18 wide and the last
				// characters are 10 and 9 wide, two are dropped.
				float totalWidth = resizer.textWidth;
				float accWidth = 0;
				int charCount = 0;

				while (accWidth < totalWidth) {
					resizer.GetProcessedText("" + newText[newText.Length - 1 - charCount], int.MaxValue);
					accWidth += resizer.textWidth;
					charCount++;
				}

				newText = newText.Substring(0, newText.Length - charCount) + "...";
			}
			return newText;
		} else {
			// Without LineBreak, wrapping is by fixed character count. The buffer holds each line
			// plus its newline, plus 4 spare slots; 4 lines of 20 give 88.
			char[] trimedText = new char[m_maxLines * (m_maxCharasPerLine+1) + 4];
			int i;
			int targetLen = 0;
			int charCountInLine = 0;
			int lineCount = 0;
			for(i = 0; i < text.Length; i++) {
				char c = text[i];
				// Control characters, newlines included, are dropped because the wrapping is
				// redone by count.
				if(char.IsControl(c))
					continue;
				trimedText[targetLen++] = c;
				charCountInLine++;
				if(charCountInLine == m_maxCharasPerLine) {
					// Filling the last allowed line breaks out before i advances.
					if((++lineCount) == m_maxLines)
						break;
					trimedText[targetLen++] = '\n';
					charCountInLine = 0;
				}
			}
			// When i is short of text.Length the loop broke out, so "..." marks the cut.
			if(i != text.Length) {

				trimedText[targetLen++] = '.';
				trimedText[targetLen++] = '.';
				trimedText[targetLen++] = '.';
			}
			// This removes a newline left at the end when the text stopped exactly on a line
			// boundary.
			if(targetLen > 0 && trimedText[targetLen-1] == '\n')
				targetLen--;
			return new string(trimedText, 0, targetLen);
		}
	}

	public void SetText(string text, bool dontWait, bool isRight)
	{
		if (m_trimText)
			text = TrimText(text);

		m_dontWait = dontWait;
		// The animator is fetched on each call and stays null if absent; UpdateHandler and
		// SkipSpeech then skip the animator updates.
		m_animator = GetComponent<Animator>();

		if (m_nextIcon)
		{
			m_nextIcon.SetActive(false);
		}

		if(m_animator != null)
		{
			if(isRight)
			{

				// Animator parameters are set only while the object is active in the hierarchy.
				if (gameObject.activeInHierarchy)
				{
					m_animator.SetBool("isRight",true);
				}

				if( m_rightEdge )
				{
					m_rightEdge.SetActive(true);
				}

				if( m_leftEdge )
				{
					m_leftEdge.SetActive(false);
				}
			}
			else
			{
				if (gameObject.activeInHierarchy)
				{
					m_animator.SetBool("isLeft",true);
				}

				if( m_rightEdge )
				{
					m_rightEdge.SetActive(false);
				}

				if( m_leftEdge )
				{
					m_leftEdge.SetActive(true);
				}
			}

			if (gameObject.activeInHierarchy)
			{
				m_animator.SetInteger("lineNum",m_offsetLineNum + 1);
			}
		}

		isSpeech = true;
		// Setting -1 lets the first update, with value 0, pass the check in UpdateHandler.
		m_lastValue = -1;

		m_textMesh.SetText( string.Empty );
		if(m_emoticonTextMesh != null) {
			m_emoticonTextMesh.SetText( string.Empty );
		}
		// This is reset before conversion, and ConvertEmoticonText sets it again when emoticons
		// are enabled.
		m_includeEmoticon = false;

		if (emoticonEnabled)
		{
			text = EmoticonManager.ConvertEmoticonText(m_emoticonTextMesh, text, out m_includeEmoticon, 2.0f);
		}
		string targetText = text;

		Text = new President.UI.MarkupText(targetText);
		
		Length = Text.length;
		

		// The tween is named "speech" so OnDisable and UpdateHandler can stop it by name; on
		// completion SkipSpeech is called on this object.
		iTween.ValueTo( gameObject,
		               iTween.Hash("name", "speech",
		                           "from", 0,
		                           "to",   Length,
		                           "time", Length * m_charPerSec,
		                           "delay",m_delay,
		                           "easetype", iTween.EaseType.linear,
		                           "onupdate", "UpdateHandler",
		                           "oncomplete", "SkipSpeech",
		               				"oncompletetarget", gameObject) );
	}

	public void UpdateHandler(float value)
	{
		var newValue =  Mathf.CeilToInt(value);
		// The work runs only when the rounded-up count grows; values 2.1 and 2.9 both give 3, so
		// the sound plays at most once per increase.
		if (m_lastValue >= newValue)
		{
			return;
		}
		
		if(m_isPlaySound)
		{
			Singleton<SoundManager>.I.PlaySE( "004_e_talk" );
		}
		
		// NOTE: ここから１フレームに一度だけ呼ばれる処理
		m_lastValue = newValue;

		var targetText = string.Empty;
		var targetAnimeText	= string.Empty;
		m_builder.Length = 0;
		Text.Emit(m_builder, newValue);
		targetText	= m_builder.ToString();

		m_tempBuilder.Length = 0;
		// A second emit, which includes beforeWordsAnime extra characters, is used only to count
		// lines.
		Text.Emit(m_tempBuilder, newValue + beforeWordsAnime);
		targetAnimeText	= m_tempBuilder.ToString();

		if (isSpeech)
		{
			targetTextMesh.SetText( targetText );
		}
		else
		{
			iTween.StopByName(gameObject,"speech");
			targetTextMesh.SetText( Text.ToString());
			targetAnimeText = Text.ToString();
		}
		
		
		// lineNum is updated only while the shown count is within the text length.
		if((m_animator != null) && (Text.length >= newValue))
		{
			var line = targetTextMesh.GetTextLineNum( targetAnimeText );
			m_animator.SetInteger("lineNum", line + 1 + m_offsetLineNum);
		}
	}
	
	public void SkipSpeech()
	{
		isSpeech = false;
		
		if (m_animator != null)
		{
			// lineNum comes from the newlines in the shown text; two newlines with an offset of 0
			// give 3.
			m_animator.SetInteger("lineNum", targetTextMesh.text.ToString().Count(c => c == '\n') + 1 + m_offsetLineNum);
			m_animator.SetBool("skip",true);
		}
		
		if (m_nextIcon)
		{
			// The next icon shows only when the caller did not pass dontWait.
			m_nextIcon.SetActive(!m_dontWait);
		}
		
		President.ActionExtensions.SafeInvoke(OnComplete);
	}
	
	public void RefreshSize()
	{
		if (m_animator != null)
		{
			m_animator.Play("MobMessage 1");
		}
	}
}

/*
 * Wraps a TextMesh. Awake rescales it to font size 64 at the same visual size, applies the game
 * font and fills text from KeyString, and adds a TextMeshOutline when an effect is set. Start then
 * builds the outline copies. SetText writes to TextMesh and tk2dTextMesh and applies LineBreak
 * processing. It also passes tag-free text to the outline. A font texture rebuild calls UpdateText
 * again.
 */
using UnityEngine;
using System;

public class TextMeshHelper : MonoBehaviour
{
	[SerializeField]
	TextMesh m_TextMesh;

	[SerializeField]
	string KeyString;

	[SerializeField]
	bool IsDynamic;

	[SerializeField]
	bool AdjustLocalizeSize;

	Color m_originalColor;
	float m_baseCharacterSize;

	public enum Effect
	{
		NONE,
		SHADOW,
		OUTLINE,
	}

	[SerializeField]
	Effect m_textEffect;

	public Effect textEffect
	{
		get
		{
			return m_textEffect;
		}
	}

	[SerializeField]
	float m_outlineAmount = 1f;

	[SerializeField]
	Color m_outlineColor = Color.black;

	public Color outlineColor
	{
		get
		{
			return m_outlineColor;
		}
		set
		{
			m_outlineColor = value;
		}
	}

	public Color originalColor
	{
		get
		{
			return m_originalColor;
		}
		set
		{
			m_originalColor = value;
		}
	}

	public TextMesh textMesh
	{
		get
		{
			return m_TextMesh;
		}
	}

	public string text
	{
		get
		{
			if (m_TextMesh == null)
			{
				m_TextMesh = GetComponent<TextMesh>();
			}
			return m_TextMesh ? m_TextMesh.text : string.Empty;
		}
		set
		{
			SetText(value);
		}
	}


	public void SetColor(Color c)
	{
		if (m_TextMesh) {
			// Component-wise tint of the stored base colour. Example: c = (1,1,1,0.5) keeps the
			// hue and halves the alpha.
			m_TextMesh.color = c * m_originalColor;
		}

		if (m_outlineComponent) {
			m_outlineComponent.SetColor(c * m_outlineColor);
		}
	}


	void Awake()
	{
		m_TextMesh = GetComponent<TextMesh>();

		if (m_TextMesh != null) {

			m_baseCharacterSize = m_TextMesh.characterSize;
			m_originalColor = m_TextMesh.color;

			//キャラクターサイズ計算のため、外部から設定されたものを計算した後更新
			float characterSizeMultiply = m_TextMesh.characterSize * ((m_TextMesh.fontSize != 0) ? m_TextMesh.fontSize : 64);
			m_TextMesh.fontSize = 64;
			m_TextMesh.characterSize = characterSizeMultiply / 64.0f;

			if (Singleton<GameString>.GetInstance() != null) {
				SetFont(Singleton<GameString>.GetInstance().GetFontInfomation());
			}
			if (!string.IsNullOrEmpty(KeyString)) {
				UpdateText();
			}
		}

		// The legacy m_outline flag also enables the component. Its copies are only built later,
		// in Start.
		if ((m_outline) || (textEffect != Effect.NONE)) {
			m_outlineComponent = gameObject.AddComponent<TextMeshOutline>();
		}
	}

	[Obsolete]
	[SerializeField]
    bool m_outline;

	TextMeshOutline m_outlineComponent;

	void Start()
	{
		if (m_outlineComponent != null) {
			// Setup copies the text's current settings, so it runs before the text, amount and
			// colour are pushed.
			m_outlineComponent.Setup(this);
			SetText(text);
			m_outlineComponent.SetAmount(m_outlineAmount);
			m_outlineComponent.SetColor(m_outlineColor);
		}
	}


	void OnEnable()
	{
		if (!IsDynamic) {
			// Re-applies the localized text every time the object is enabled, unless it is
			// dynamic.
			SetTextByKeyString(KeyString);
		}
	}

	public void UpdateText()
	{
		SetTextByKeyString(KeyString);
	}

	public void SetTextByKeyString(string keyString)
	{
		// Checks the KeyString field, not the argument, so an empty field blocks any key.
		if ((IsDynamic) || (string.IsNullOrEmpty(KeyString))) {
			return;
		}

		try {
			if (string.IsNullOrEmpty(keyString) == false) {

				Debug.Log("textMesh" + GameString.GetString(keyString) + "/keyString" + keyString);

				var text = GameString.GetString(keyString);
				if (!SetText(text)) {
					return;
				}

                if (AdjustLocalizeSize)
                {
                    // Only when AdjustLocalizeSize is set, keyString must name a Common_msg value;
                    // otherwise Parse throws and the catch below logs it.
                    Message.Common_msg msg = (Message.Common_msg)Enum.Parse(typeof(Message.Common_msg), keyString);
                    int baseLength = Singleton<GameString>.I.GetBaseCommonMessageStringLength(msg);
                    if ((baseLength * 2) < text.Length)
                    {
                        // Shrinks text longer than twice the base length. Example: base 10 and 25
                        // characters scale the size by 20/25 = 0.8.
                        GetComponent<TextMesh>().characterSize = m_baseCharacterSize * (baseLength * 2) / text.Length;
                    }
                }
			}
		}
		catch (Exception ex) {
			// Errors are logged, not rethrown; the text may already have been set.
			ExceptionDebugger.DetectUnsupportedException(ex);
			Debug.LogError(ex);
		}
	}

	// コンポーネント指定なし
	public bool SetText(string value)
	{
		// なぜか TextMesh がないオブジェクトでこの関数が呼ばれる。再現するのが難しいので未調査。
		// とりあえず、この関数を this を手がかりに呼ばれないようにします。
		if (this == null) {
			// Unity's overloaded equality makes a destroyed component compare equal to null.
			return false;
		}

		var tm   = GetComponent<TextMesh>();
        var tkTm = GetComponent<tk2dTextMesh>();

		// orgText keeps the string before LineBreak processing. Until the first call it reads
		// "_INVALID".
		m_orgText = value;
		if (GetComponent<President.UI.LineBreak>()) {
			value = GetComponent<President.UI.LineBreak>().GetProcessedText(value, int.MaxValue);
		}

        if (tm != null)
        {
            tm.text = value;
        }

        if (tkTm != null)
        {
            tkTm.text = value;
        }

		if (m_outlineComponent) {
			// The lazy pattern removes each tag separately, so "<b>Hi</b>" becomes "Hi".
			var text = System.Text.RegularExpressions.Regex.Replace(value, @"<.*?>", String.Empty);
			m_outlineComponent.SetText(text);
		}

		return true;
	}
	
	public string orgText
	{
		get
		{
			return m_orgText;
		}
	}

	public string m_orgText = "_INVALID";

	public void SetKey(Message.Common_msg key)
	{
		// Sets text directly, bypassing the KeyString and IsDynamic checks.
		SetText(GameString.GetString(key));		
	}


	void OnDrawGizmos()
	{

		// Editor-only preview: it refreshes the text while not playing.
		if (Application.isPlaying) {
			return;
		}

		if (!IsDynamic) {
			if (Singleton<GameString>.I != null) {
				if (!string.IsNullOrEmpty(KeyString)) {
					SetText(GameString.GetString(KeyString));
				}
			}
		}
		else {
			SetText(text);
		}
	}

	public void SetFont(GameString.FontInfo fi)
	{
		if (fi == null) {
			return;
		}
		m_TextMesh.font = fi.FontFile;
		m_Font = fi.FontFile;
		// Line spacing is only replaced when the current spacing is nonzero.
		if (m_TextMesh.lineSpacing != 0)
			m_TextMesh.lineSpacing = fi.LineSpace;
		renderer.sharedMaterial = Singleton<GameString>.GetInstance().DefaultMaterial;
		// Registering this callback re-fetches the key text whenever the font's texture is
		// rebuilt.
		m_Font.textureRebuildCallback = CallBack;
	}

	Font m_Font;

	void CallBack()
	{
		UpdateText();
	}
}

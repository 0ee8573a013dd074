// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
namespace UnityEngine
{
	/// <summary>3D text; draws nothing and keeps what is set on it. Like Unity's, it comes with a MeshRenderer.</summary>
	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "Hello World";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] TextAnchor m_Anchor = TextAnchor.UpperLeft;
		[SerializeField] TextAlignment m_Alignment = TextAlignment.Left;
		[SerializeField] float m_TabSize = 4f;
		[SerializeField] float m_OffsetZ;
		[SerializeField] Color m_Color = Color.white;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public float tabSize { get { return m_TabSize; } set { m_TabSize = value; } }
		public float offsetZ { get { return m_OffsetZ; } set { m_OffsetZ = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	/// <summary>
	/// A font with no glyph images: every character is known, with a width of 0.6 of the font size
	/// (a square for characters beyond Latin), so text layout gives stable numbers.
	/// </summary>
	public sealed class Font : Object
	{
		public delegate void FontTextureRebuildCallback();

		const int DefaultSize = 16;

		public FontTextureRebuildCallback textureRebuildCallback { get; set; }

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			return GetCharacterInfo(ch, out info, 0, FontStyle.Normal);
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			int s = size > 0 ? size : DefaultSize;
			info = new CharacterInfo();
			info.width = ch < 0x2E80 ? Mathf.Round(s * 0.6f) : s;
			return true;
		}

		/// <summary>Every character is always available, so nothing is rebuilt.</summary>
		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}
	}

	/// <summary>Metrics of one character of a font.</summary>
	public struct CharacterInfo
	{
		public float width;
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}
}

using System.Collections.Generic;
using System.Text;

namespace President.UI
{
	/// <summary>
	/// A text with rich-text tags (&lt;color=...&gt;...&lt;/color&gt;, &lt;b&gt;, self-closing
	/// tags such as &lt;emoticon name=x/&gt;) split into tokens: one per visible character
	/// (length 1) and one per tag (length 0). Emit(builder, n) writes the text up to its n-th
	/// visible character and closes the tags still open there, so a partly shown text is still
	/// valid markup.
	/// </summary>
	public class MarkupText
	{
		public class Token
		{
			private string m_text;

			public Token(string text, bool isTag)
			{
				m_text = text;
				this.isTag = isTag;
			}

			public bool isTag { get; private set; }

			/// <summary>
			/// 1 for a character, 0 for a tag.
			/// </summary>
			public int length { get { return isTag ? 0 : 1; } }

			public bool isLineBreak { get { return !isTag && m_text == "\n"; } }

			public bool isClosingTag { get { return isTag && m_text.StartsWith("</"); } }

			public bool isSelfClosingTag { get { return isTag && m_text.EndsWith("/>"); } }

			/// <summary>
			/// The tag's name (color for &lt;color=red&gt; and &lt;/color&gt;).
			/// </summary>
			public string tagName
			{
				get
				{
					if (!isTag)
					{
						return string.Empty;
					}
					var start = isClosingTag ? 2 : 1;
					var end = start;
					while (end < m_text.Length && (char.IsLetterOrDigit(m_text[end]) || m_text[end] == '_'))
					{
						end++;
					}
					return m_text.Substring(start, end - start);
				}
			}

			public char GetChar()
			{
				return isTag ? '\0' : m_text[0];
			}

			public void Emit(StringBuilder builder)
			{
				builder.Append(m_text);
			}

			public override string ToString()
			{
				return m_text;
			}
		}

		private List<Token> m_tokens = new List<Token>();

		public MarkupText(string text)
		{
			text = text ?? string.Empty;
			int i = 0;
			while (i < text.Length)
			{
				if (text[i] == '<')
				{
					var close = text.IndexOf('>', i);
					if (close > i + 1)
					{
						m_tokens.Add(new Token(text.Substring(i, close - i + 1), true));
						i = close + 1;
						continue;
					}
				}
				m_tokens.Add(new Token(text[i].ToString(), false));
				i++;
			}
		}

		/// <summary>
		/// The number of visible characters.
		/// </summary>
		public int length
		{
			get
			{
				int n = 0;
				foreach (var token in m_tokens)
				{
					n += token.length;
				}
				return n;
			}
		}

		public IEnumerable<Token> GetTokens()
		{
			return m_tokens;
		}

		public string GetStringWithoutTag()
		{
			var builder = new StringBuilder();
			foreach (var token in m_tokens)
			{
				if (!token.isTag)
				{
					token.Emit(builder);
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Writes the text up to its count-th visible character (tags met on the way included),
		/// then closes the tags left open.
		/// </summary>
		public void Emit(StringBuilder builder, int count)
		{
			var open = new Stack<string>();
			int shown = 0;
			foreach (var token in m_tokens)
			{
				if (!token.isTag)
				{
					if (shown >= count)
					{
						break;
					}
					shown++;
				}
				else if (token.isClosingTag)
				{
					if (open.Count > 0)
					{
						open.Pop();
					}
				}
				else if (!token.isSelfClosingTag)
				{
					open.Push(token.tagName);
				}
				token.Emit(builder);
			}
			while (open.Count > 0)
			{
				builder.Append("</").Append(open.Pop()).Append(">");
			}
		}

		public override string ToString()
		{
			var builder = new StringBuilder();
			foreach (var token in m_tokens)
			{
				token.Emit(builder);
			}
			return builder.ToString();
		}
	}
}

// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System.Text;

namespace UnityEngine
{
	/// <summary>A file's contents as text and bytes.</summary>
	public class TextAsset : Object
	{
		[SerializeField] byte[] m_bytes = new byte[0];

		public TextAsset() { }

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes ?? new byte[0];
		}

		/// <summary>The bytes read as UTF-8 (a byte order mark is skipped).</summary>
		public string text
		{
			get
			{
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}

		public byte[] bytes { get { return m_bytes; } }

		public override string ToString()
		{
			return text;
		}
	}
}

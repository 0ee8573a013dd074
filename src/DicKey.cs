using System;
using System.Text;

namespace President {
	/// <summary>
	/// An immutable dictionary key. The UTF-8 bytes are made once, for the native map lookup; the
	/// managed reader compares the string.
	/// </summary>
	public sealed class DicKey : IEquatable<DicKey> {

		readonly string m_key;
		readonly byte[] m_utf8Bytes;

		public DicKey(string key) {
			m_key = key;
			m_utf8Bytes = Encoding.UTF8.GetBytes(key);
		}

		public string key { get { return m_key; } }

		public byte[] utf8Bytes { get { return m_utf8Bytes; } }

		public bool Equals(DicKey other) {
			return other != null && other.m_key == m_key;
		}

		public override bool Equals(object obj) {
			return Equals(obj as DicKey);
		}

		public override int GetHashCode() {
			return m_key.GetHashCode();
		}

		public override string ToString() {
			return m_key;
		}
	}
}

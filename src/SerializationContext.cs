using System;
using System.Collections.Generic;
using System.Text;

namespace President {
	/// <summary>
	/// State of one read or write. It follows where the serializer is (the keys and list indices
	/// from the top, and the type being read at each level) and hands out the mask key for the
	/// Xor values it reads.
	/// </summary>
	public class SerializationContext {

		/// <summary>
		/// One step of the path: a key or a list index, and the type read there.
		/// </summary>
		internal struct Segment {
			public string key;
			public int index;
			public Type type;
		}

		readonly List<Segment> m_path = new List<Segment>();
		readonly int m_xorKey;

		public SerializationContext() {
			m_xorKey = XorInt.NewKey();
		}

		/// <summary>
		/// Every Xor value read with this context is masked with this key.
		/// </summary>
		public int xorKey { get { return m_xorKey; } }

		internal List<Segment> segments { get { return m_path; } }

		internal void PushKey(string key, Type type) {
			m_path.Add(new Segment { key = key, index = -1, type = type });
		}

		internal void PushIndex(int index, Type type) {
			m_path.Add(new Segment { key = null, index = index, type = type });
		}

		internal void PushType(Type type) {
			m_path.Add(new Segment { key = null, index = -1, type = type });
		}

		internal void Pop() {
			m_path.RemoveAt(m_path.Count - 1);
		}

		/// <summary>
		/// Keys join with dots and indices read [i], e.g. "[3].passiveSkills[0].type".
		/// </summary>
		internal static string FormatPath(IList<Segment> segments) {
			var builder = new StringBuilder();
			foreach (var s in segments) {
				if (s.key != null) {
					if (builder.Length > 0) {
						builder.Append('.');
					}
					builder.Append(s.key);
				} else if (s.index >= 0) {
					builder.Append('[').Append(s.index).Append(']');
				}
			}
			return builder.ToString();
		}

		public override string ToString() {
			return "at " + FormatPath(m_path);
		}
	}
}

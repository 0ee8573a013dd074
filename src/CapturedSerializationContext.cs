/*
 * Freezes a SerializationContext's path and segment types into a snapshot whose ToString reports
 * where a read failed; a null context yields an empty path and no types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President {
	/// <summary>
	/// A fixed copy of where a SerializationContext stood, taken when a read fails.
	/// </summary>
	public class CapturedSerializationContext {

		readonly string m_path;
		readonly Type[] m_types;

		public CapturedSerializationContext(SerializationContext context) {
			if (context == null) {
				m_path = string.Empty;
				m_types = new Type[0];
				return;
			}
			var segments = context.segments;
			m_path = SerializationContext.FormatPath(segments);
			// Segments without a type are skipped, so the type chain can be shorter than the path.
			m_types = segments.Where(x => x.type != null).Select(x => x.type).ToArray();
		}

		public override string ToString() {
			var types = string.Join(" > ", m_types.Select(x => x.Name).ToArray());
			return string.Format("failed to deserialize at \"{0}\" ({1})", m_path, types);
		}
	}
}

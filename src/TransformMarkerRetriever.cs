using UnityEngine;

namespace President
{
	/// <summary>
	/// Finds the marker of a key when it is needed (the marker may appear later than the one who
	/// asks), and keeps it while it lives.
	/// </summary>
	public class TransformMarkerRetriever
	{
		private string m_key;
		private TransformMarker m_marker;

		public TransformMarkerRetriever(string key)
		{
			m_key = key;
		}

		public string key { get { return m_key; } }

		/// <summary>
		/// The marker's transform, or null while there is no such marker.
		/// </summary>
		public Transform Retrieve()
		{
			if (m_marker == null)
			{
				m_marker = TransformMarker.Retrieve(m_key);
			}
			return m_marker != null ? m_marker.myTransform : null;
		}
	}
}

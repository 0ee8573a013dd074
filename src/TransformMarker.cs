using System.Collections.Generic;
using UnityEngine;

namespace President
{
	/// <summary>
	/// Names a place on screen (a UI icon, a spot in a panel) so that effects and the tutorial can
	/// find it: Retrieve(key) gives the marker with that key that is alive, the newest if there
	/// are several. The key is set on the marker, or is its object's name.
	/// </summary>
	public class TransformMarker : MonoBehaviour
	{
		private static readonly Dictionary<string, List<TransformMarker>> s_markers = new Dictionary<string, List<TransformMarker>>();

		[SerializeField]
		private string m_key;

		private string m_registeredKey;

		public string key { get { return string.IsNullOrEmpty(m_key) ? gameObject.name : m_key; } }

		public Transform myTransform { get { return transform; } }

		public static TransformMarker Retrieve(string key)
		{
			List<TransformMarker> markers;
			if (key == null || !s_markers.TryGetValue(key, out markers))
			{
				return null;
			}
			markers.RemoveAll(m => m == null);
			return markers.Count > 0 ? markers[markers.Count - 1] : null;
		}

		private void Awake()
		{
			m_registeredKey = key;
			List<TransformMarker> markers;
			if (!s_markers.TryGetValue(m_registeredKey, out markers))
			{
				markers = new List<TransformMarker>();
				s_markers[m_registeredKey] = markers;
			}
			markers.Add(this);
		}

		private void OnDestroy()
		{
			List<TransformMarker> markers;
			if (m_registeredKey != null && s_markers.TryGetValue(m_registeredKey, out markers))
			{
				markers.Remove(this);
			}
		}
	}
}

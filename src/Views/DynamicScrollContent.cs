using System;
using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// A placeholder in a scrolled list that holds one entry's context and makes the entry's
	/// object only while the placeholder is on screen, so long lists keep few objects. Acquire
	/// makes the placeholder (rect is its area, for telling whether it is on screen) and calls
	/// onCreate once; onVisible makes the entry when the placeholder comes on screen, onInvisible
	/// lets it go when it leaves; setting context calls onContextChanged so the entry rebinds.
	/// The screen is not drawn here, so a placeholder counts as on screen from the start.
	/// A frozen placeholder keeps its entry as it is: it neither makes nor lets go of it again.
	/// </summary>
	public class DynamicScrollContent : MonoBehaviour
	{
		private object m_context;
		private Action<GameObject> m_onVisible;
		private Action<GameObject> m_onInvisible;
		private Action<GameObject> m_onContextChanged;
		private bool m_visible;
		private bool m_frozen;

		public Rect rect { get; private set; }

		public object context
		{
			get { return m_context; }
			set
			{
				m_context = value;
				if (m_onContextChanged != null)
				{
					m_onContextChanged(gameObject);
				}
			}
		}

		public bool isVisible { get { return m_visible; } }

		public bool isFrozen { get { return m_frozen; } }

		/// <summary>
		/// Keeps the entry as it is from now on.
		/// </summary>
		public void Freeze()
		{
			m_frozen = true;
		}

		public static DynamicScrollContent Acquire(int layer, string name, Rect rect, object context,
			Action<GameObject> onCreate, Action<GameObject> onVisible, Action<GameObject> onInvisible, Action<GameObject> onContextChanged)
		{
			var go = new GameObject(name);
			go.layer = layer;
			var content = go.AddComponent<DynamicScrollContent>();
			content.rect = rect;
			content.m_context = context;
			content.m_onVisible = onVisible;
			content.m_onInvisible = onInvisible;
			content.m_onContextChanged = onContextChanged;
			if (onCreate != null)
			{
				onCreate(go);
			}
			content.SetVisible(true);
			return content;
		}

		/// <summary>
		/// Makes the entry when the placeholder comes on screen and lets it go when it leaves.
		/// </summary>
		public void SetVisible(bool visible)
		{
			if (m_visible == visible || m_frozen)
			{
				return;
			}
			m_visible = visible;
			var callback = visible ? m_onVisible : m_onInvisible;
			if (callback != null)
			{
				callback(gameObject);
			}
		}

		private void OnDestroy()
		{
			if (m_visible && m_onInvisible != null && transform.childCount > 0)
			{
				m_visible = false;
				m_onInvisible(gameObject);
			}
		}
	}
}

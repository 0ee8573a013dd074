using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace President
{
	/// <summary>
	/// Makes an instance of the prefab when it is shown and destroys it when hidden: create sets each new
	/// instance up, show (if given) runs each time it is shown. T is GameObject or a component on
	/// the prefab's root. A missing prefab gives a blank object carrying T.
	/// </summary>
	public class PrefabHolder<T> : PrefabHolder where T : Object
	{
		private const int PLACEHOLDER_DEPTH = 2;

		private Object m_prefab;
		private Action<T> m_create;
		private Action<T> m_show;
		private T m_instance;
		private bool m_created;

		public PrefabHolder(Object prefab, Action<T> create, Action<T> show = null)
		{
			m_prefab = prefab;
			m_create = create;
			m_show = show;
		}

		/// <summary>
		/// The instance, or null while it has not been made (or has been destroyed).
		/// </summary>
		public T instance { get { return m_instance; } }

		public override bool isActive
		{
			get { return m_instance != null && GameObjectOf(m_instance).activeSelf; }
		}

		public override void SetActive(bool active)
		{
			if (active)
			{
				if (m_instance == null)
				{
					Create();
				}
				GameObjectOf(m_instance).SetActive(true);
				if (m_show != null)
				{
					m_show(m_instance);
				}
			}
			else if (m_instance != null)
			{
				// Hidden, the instance goes: the next show makes it afresh for what then holds.
				Object.Destroy(GameObjectOf(m_instance));
				m_instance = null;
				m_created = false;
			}
		}

		public override void SafeSetActive(bool active)
		{
			if (m_created && m_instance == null)
			{
				return;
			}
			SetActive(active);
		}

		private void Create()
		{
			Object made;
			if (m_prefab != null)
			{
				made = Object.Instantiate(m_prefab);
			}
			else
			{
				made = PlaceholderObjects.Create(typeof(T), typeof(T).Name, PLACEHOLDER_DEPTH);
			}

			if (made is T)
			{
				m_instance = (T)made;
			}
			else
			{
				var go = made as GameObject ?? ((Component)made).gameObject;
				m_instance = typeof(T) == typeof(GameObject) ? go as T : go.GetComponent(typeof(T)) as T;
			}
			m_created = true;
			// Awake, as a new instance of a prefab is, before it is set up.
			GameObjectOf(m_instance).SetActive(true);
			if (m_create != null)
			{
				m_create(m_instance);
			}
		}

		private static GameObject GameObjectOf(T obj)
		{
			var go = obj as GameObject;
			return go != null ? go : ((Component)(Object)obj).gameObject;
		}
	}
}

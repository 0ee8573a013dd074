// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A node of the scene: a Transform and a list of components. Lives in the scene unless it is a
	/// loaded asset (prefab); assets get no lifecycle calls and are never found or unloaded.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_dontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			m_name = name ?? string.Empty;
			// Objects made while a prefab is being built belong to the prefab, not to the scene.
			m_isAsset = asset || Engine.s_buildingAssets > 0;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!m_isAsset) Engine.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any int is kept here. Unity accepts only layers 0 to 31 and reports an error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept here. Unity throws when the tag is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return m_activeSelf; } }

		/// <summary>True when this object and all its parents are active and it is in the scene.</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.m_parent) {
					if (!t.m_gameObject.m_activeSelf) return false;
					if (t.m_parent == null && t.m_gameObject.m_isAsset) return false;
				}
				return true;
			}
		}

		internal bool isAsset
		{
			get { return m_transform.rootTransform.m_gameObject.m_isAsset; }
		}

		public void SetActive(bool value)
		{
			if (m_destroyed || m_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			bool nowActive = activeInHierarchy;
			if (wasActive != nowActive) Lifecycle.HierarchyActiveChanged(this, nowActive);
		}

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed) return null;
			if (componentType == typeof(Transform)) return null;
			var c = Lifecycle.Create(componentType);
			Attach(c);
			Lifecycle.Added(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in m_components) {
				if (!c.m_destroyed && c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (var c in m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return includeInactive ? GetComponentsInChildren<T>(true).FirstOrDefault() : GetComponentInChildren<T>();
		}

		/// <summary>The first match on this object or an active descendant (depth first).</summary>
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy && !isAsset) return null;
			foreach (var c in Walk(false)) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (var c in Walk(includeInactive)) {
				if (c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			foreach (var c in Walk(includeInactive)) {
				if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent) {
				if (!t.m_gameObject.activeInHierarchy && !isAsset) continue;
				var c = t.m_gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>Components of this object and its descendants, depth first.</summary>
		internal IEnumerable<Component> Walk(bool includeInactive)
		{
			if (m_destroyed) yield break;
			if (!includeInactive && !m_activeSelf) yield break;
			foreach (var c in m_components.ToArray()) {
				if (!c.m_destroyed) yield return c;
			}
			foreach (var child in m_transform.m_children.ToArray()) {
				foreach (var c in child.m_gameObject.Walk(includeInactive)) yield return c;
			}
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.Send(this, methodName, value, true, true);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(this, methodName, value, true, options == SendMessageOptions.RequireReceiver);
		}

	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace President
{
	/// <summary>
	/// Reuses instances of prefabs. Acquire gives a released instance of the prefab when there is
	/// one, else a new one; Release deactivates an instance, puts it under invalidObjectRoot and
	/// keeps it for the next Acquire of its prefab. Components implementing IPrefabCacheHandler
	/// (anywhere in the instance) and IPrefabCacheHandlerRoot (on its root) are told.
	/// Acquire returns the same kind of object it is given: a GameObject for a GameObject, the
	/// component for a component.
	/// </summary>
	public class PrefabCache : Singleton<PrefabCache>
	{
		private Dictionary<Object, Stack<Object>> m_pool = new Dictionary<Object, Stack<Object>>();
		private Dictionary<Object, Object> m_prefabOf = new Dictionary<Object, Object>();

		public Transform invalidObjectRoot { get; set; }

		public Object Acquire(Object prefab, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool active = true)
		{
			Object instance = null;
			Stack<Object> pool;
			if (m_pool.TryGetValue(prefab, out pool))
			{
				while (pool.Count > 0 && instance == null)
				{
					instance = pool.Pop();
				}
			}

			if (instance == null)
			{
				instance = Object.Instantiate(prefab);
				m_prefabOf[instance] = prefab;
			}

			var go = GameObjectOf(instance);
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(active);
			foreach (var handler in RootHandlers(go))
			{
				handler.OnAcquire();
			}
			return instance;
		}

		/// <summary>
		/// An instance that did not come from Acquire is destroyed.
		/// </summary>
		public void Release(Object instance)
		{
			if (instance == null)
			{
				return;
			}
			var go = GameObjectOf(instance);
			Object prefab;
			if (!m_prefabOf.TryGetValue(instance, out prefab))
			{
				Object.Destroy(go);
				return;
			}

			foreach (IPrefabCacheHandler handler in go.GetComponentsInChildren(typeof(IPrefabCacheHandler), true))
			{
				handler.OnRelease();
			}
			foreach (var handler in RootHandlers(go))
			{
				handler.OnRelease();
			}

			go.SetActive(false);
			if (invalidObjectRoot != null)
			{
				go.transform.parent = invalidObjectRoot;
			}

			Stack<Object> pool;
			if (!m_pool.TryGetValue(prefab, out pool))
			{
				pool = new Stack<Object>();
				m_pool[prefab] = pool;
			}
			if (!pool.Contains(instance))
			{
				pool.Push(instance);
			}
		}

		private static IEnumerable<IPrefabCacheHandlerRoot> RootHandlers(GameObject go)
		{
			foreach (var component in go.GetComponentsInChildren(typeof(IPrefabCacheHandlerRoot), true))
			{
				if (component.gameObject == go)
				{
					yield return (IPrefabCacheHandlerRoot)component;
				}
			}
		}

		private static GameObject GameObjectOf(Object obj)
		{
			var go = obj as GameObject;
			return go != null ? go : ((Component)obj).gameObject;
		}
	}
}

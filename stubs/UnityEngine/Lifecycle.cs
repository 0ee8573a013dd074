// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Awake/OnEnable/OnDisable/OnDestroy calls as objects are added, (de)activated and destroyed.</summary>
	internal static class Lifecycle
	{
		internal static Component Create(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) {
				throw new ArgumentException("AddComponent: '" + type.Name + "' is not a component type that can be added.");
			}
			return (Component)Activator.CreateInstance(type, true);
		}

		/// <summary>A component was added to an object (AddComponent).</summary>
		internal static void Added(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || c.m_gameObject.isAsset) return;
			Engine.RegisterBehaviour(mb);
			if (c.m_gameObject.activeInHierarchy) Activate(mb);
		}

		/// <summary>Awake once, then OnEnable if enabled.</summary>
		static void Activate(MonoBehaviour mb)
		{
			if (mb.m_destroyed) return;
			if (!mb.m_awoken) {
				mb.m_awoken = true;
				Messages.Message(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) {
				mb.m_enableCalled = true;
				Messages.Message(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.m_enableCalled) {
				mb.m_enableCalled = false;
				Messages.Message(mb, "OnDisable");
			}
		}

		/// <summary>Behaviours of the object and its descendants whose activity follows the object's.</summary>
		static List<MonoBehaviour> Affected(GameObject go)
		{
			var list = new List<MonoBehaviour>();
			Collect(go, list);
			return list;
		}

		static void Collect(GameObject go, List<MonoBehaviour> list)
		{
			if (go.m_destroyed || !go.m_activeSelf) return;
			foreach (var c in go.m_components) {
				var mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed) list.Add(mb);
			}
			foreach (var child in go.m_transform.m_children) Collect(child.m_gameObject, list);
		}

		/// <summary>The object went active or inactive in the hierarchy (SetActive, reparenting).</summary>
		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (go.isAsset) return;
			if (active) {
				foreach (var mb in Affected(go)) {
					if (mb.m_gameObject.activeInHierarchy) Activate(mb);
				}
			} else {
				// Collect as if still active, so the descendants that were running get OnDisable.
				bool saved = go.m_activeSelf;
				go.m_activeSelf = true;
				var list = Affected(go);
				go.m_activeSelf = saved;
				foreach (var mb in list) {
					Scheduler.StopAll(mb);
					Deactivate(mb);
				}
			}
		}

		/// <summary>Behaviour.enabled changed.</summary>
		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy) return;
			if (mb.m_Enabled) Activate(mb);
			else Deactivate(mb);
		}

		/// <summary>Awake and OnEnable for a freshly built hierarchy (Instantiate).</summary>
		internal static void Instantiated(GameObject root)
		{
			var all = new List<MonoBehaviour>();
			foreach (var c in root.Walk(true)) {
				var mb = c as MonoBehaviour;
				if (mb != null) {
					Engine.RegisterBehaviour(mb);
					all.Add(mb);
				}
			}
			foreach (var mb in all) {
				if (mb.m_gameObject.activeInHierarchy) Activate(mb);
			}
		}

		/// <summary>OnDisable and OnDestroy for a component that is going away now.</summary>
		internal static void Destroying(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			Scheduler.StopAll(mb);
			Scheduler.CancelInvoke(mb, null);
			Deactivate(mb);
			if (mb.m_awoken) Messages.Message(mb, "OnDestroy");
		}
	}
}

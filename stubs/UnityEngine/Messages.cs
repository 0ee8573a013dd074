// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Calls script methods by name (Update, SendMessage, Invoke...), as Unity does.</summary>
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>Instance methods named so, most derived first.</summary>
		internal static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_cache.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo[]>();
				s_cache[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found)) {
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType) {
					foreach (var m in t.GetMethods(Flags)) {
						if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
					}
				}
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>The parameterless method of that name (most derived), or null.</summary>
		static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_messages.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo>();
				s_messages[type] = byName;
			}
			MethodInfo found;
			if (!byName.TryGetValue(name, out found)) {
				foreach (var m in Find(type, name)) {
					if (m.GetParameters().Length == 0) {
						found = m;
						break;
					}
				}
				byName[name] = found;
			}
			return found;
		}

		static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo noArg = null;
			foreach (var m in Find(type, name)) {
				var ps = m.GetParameters();
				if (hasArg && ps.Length == 1) {
					var pt = ps[0].ParameterType;
					if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) return m;
				} else if (ps.Length == 0 && noArg == null) {
					noArg = m;
				}
			}
			return noArg;
		}

		/// <summary>Calls the method if the component has one; answers whether it had one.</summary>
		internal static bool Invoke(Component target, string name, object arg, bool hasArg)
		{
			if (!(target is MonoBehaviour)) return false;
			var m = Pick(target.GetType(), name, arg, hasArg);
			if (m == null) return false;
			Run(target, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			return true;
		}

		/// <summary>Calls the method and gives back what it returned (null when it has none).</summary>
		internal static object Call(MonoBehaviour target, string name, object arg, bool hasArg)
		{
			var m = Pick(target.GetType(), name, arg, hasArg);
			if (m == null) return null;
			return Run(target, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
		}

		/// <summary>Runs a parameterless message; a returned IEnumerator becomes a coroutine (Start).</summary>
		internal static void Message(Object target, string name)
		{
			var m = FindMessage(target.GetType(), name);
			if (m == null) return;
			var routine = Run(target, m, null) as System.Collections.IEnumerator;
			if (routine != null && target is MonoBehaviour) Scheduler.Start((MonoBehaviour)target, routine, null);
		}

		static object Run(Object target, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e, target);
			} catch (ArgumentException e) {
				Debug.LogException(e, target);
			}
			return null;
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg, bool requireReceiver)
		{
			bool received = false;
			foreach (var c in go.m_components.ToArray()) {
				if (c.m_destroyed) continue;
				if (Invoke(c, name, arg, hasArg)) received = true;
			}
			if (!received && requireReceiver) {
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}
	}
}

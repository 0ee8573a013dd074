// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Object.Instantiate: copies a GameObject with its children and components, copying the fields
	/// Unity serializes (public or [SerializeField], of serializable types). References to objects
	/// inside the copied hierarchy are pointed at their copies; other references are kept.
	/// </summary>
	internal static class Cloner
	{
		const int MaxDepth = 7;

		sealed class RefComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).m_gameObject;
			var map = new Dictionary<Object, Object>(new RefComparer());
			if (source == null) {
				var material = original as Material;
				if (material != null) return new Material(material) { name = material.name + "(Clone)" };
				var mesh = original as Mesh;
				if (mesh != null) {
					var meshCopy = mesh.Copy();
					meshCopy.name = mesh.name + "(Clone)";
					return meshCopy;
				}
				var copy = CreateLike(original);
				copy.m_name = original.name + "(Clone)";
				CopyFields(original, copy, map);
				// A cloned ScriptableObject is added to the list Engine.FindLive searches, but it
				// gets neither the Awake nor the OnEnable message that CreateInstance sends,
				// whereas Unity calls OnEnable on the copy Instantiate makes.
				if (copy is ScriptableObject) Engine.RegisterOther(copy);
				return copy;
			}
			GameObject clone = CloneTree(source, null, map);
			clone.m_name = source.name + "(Clone)";
			var st = source.m_transform;
			foreach (var pair in map) {
				var c = pair.Key as Component;
				if (c != null) CopyFields(c, pair.Value, map);
			}
			var t = clone.m_transform;
			t.m_LocalPosition = position ?? st.m_LocalPosition;
			t.m_LocalRotation = rotation ?? st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			Lifecycle.Instantiated(clone);
			Object result;
			return map.TryGetValue(original, out result) ? result : clone;
		}

		static Object CreateLike(Object original)
		{
			return (Object)New(original.GetType());
		}

		/// <summary>A new instance through the parameterless constructor, or a blank one when there is none.</summary>
		static object New(Type type)
		{
			try {
				return Activator.CreateInstance(type, true);
			} catch (MissingMethodException) {
				return FormatterServices(type);
			}
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			map[source] = go;
			go.m_activeSelf = source.m_activeSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			go.hideFlags = source.hideFlags;
			map[source.m_transform] = go.m_transform;
			if (parent != null) {
				go.m_transform.m_parent = parent;
				parent.m_children.Add(go.m_transform);
			}
			foreach (var c in source.m_components) {
				if (c.m_destroyed || c is Transform) continue;
				var copy = (Component)New(c.GetType());
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.m_transform.m_children) {
				if (!child.m_destroyed) CloneTree(child.m_gameObject, go.m_transform, map);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would serialize for the type, base classes included.</summary>
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (s_fields.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					bool marked = f.IsDefined(typeof(SerializeField), false);
					if (!f.IsPublic && !marked) continue;
					if (!IsSerializable(f.FieldType, true)) continue;
					list.Add(f);
				}
			}
			result = list.ToArray();
			s_fields[type] = result;
			return result;
		}

		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (allowCollection) {
				if (t.IsArray && t.GetArrayRank() == 1) return IsSerializable(t.GetElementType(), false);
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], false);
			}
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || t.IsArray || t.IsPointer) return false;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(source.GetType())) {
				f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			var uo = value as Object;
			if (uo != null) {
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			if (depth > MaxDepth) return null;
			var array = value as Array;
			if (array != null) {
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var source = (IList)value;
				var copy = (IList)Activator.CreateInstance(type, source.Count);
				foreach (var item in source) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			object target;
			if (type.IsValueType) {
				target = value;
				if (type.Namespace == "UnityEngine") return value;
			} else {
				target = New(type);
			}
			foreach (var f in SerializedFields(type)) {
				f.SetValue(target, CopyValue(f.GetValue(value), map, depth + 1));
			}
			return target;
		}

		static object FormatterServices(Type type)
		{
			return System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
		}
	}
}

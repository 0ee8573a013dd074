// Part of the stand-in for the game's server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace President.Server
{
	/// <summary>
	/// The plainest answer of a response type: an object made with its own constructor, whose
	/// required serialized members left empty are filled (lists and arrays empty, model objects
	/// blank in turn, a few levels deep), then written by the project's ObjSerializer; optional
	/// members left empty are not sent. Abstract types, references to master data and objects
	/// that cannot be made stay null.
	/// </summary>
	public static class BlankAnswers
	{
		private const int MAX_DEPTH = 4;

		/// <summary>
		/// The plain tree (dictionaries, lists, primitives) of a blank T.
		/// </summary>
		public static object For(Type type)
		{
			return Serialize(Create(type, 0));
		}

		/// <summary>
		/// The plain tree of obj, less the optional members that are null, so that the reader
		/// keeps their initial values.
		/// </summary>
		public static object Serialize(object obj)
		{
			var tree = ObjSerializer.Serialize(obj);
			DropNullOptionals(obj, tree);
			return tree;
		}

		private static void DropNullOptionals(object obj, object tree)
		{
			var dictionary = tree as Dictionary<string, object>;
			if (obj == null || dictionary == null)
			{
				return;
			}
			foreach (var field in SerializedFields(obj.GetType()))
			{
				var name = ((SerializableFieldAttribute)field.GetCustomAttributes(typeof(SerializableFieldAttribute), true)[0]).fieldName;
				var value = field.GetValue(obj);
				if (value == null)
				{
					if (field.GetCustomAttributes(typeof(OptionalAttribute), true).Length > 0)
					{
						dictionary.Remove(name);
					}
				}
				else if (dictionary.ContainsKey(name) && !(value is IEnumerable))
				{
					DropNullOptionals(value, dictionary[name]);
				}
			}
		}

		public static object Create(Type type, int depth)
		{
			if (type == typeof(string) || type == typeof(object))
			{
				return null;
			}
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsAbstract || type.IsInterface || depth > MAX_DEPTH || typeof(Ref).IsAssignableFrom(type))
			{
				return null;
			}
			object obj;
			try
			{
				obj = Activator.CreateInstance(type, true);
			}
			catch (Exception)
			{
				return null;
			}
			if (obj is IEnumerable)
			{
				return obj;
			}
			Fill(obj, depth);
			return obj;
		}

		/// <summary>
		/// Fills the required serialized members of obj that are null with blank values; optional
		/// ones stay null (absent), so the reader keeps their initial values.
		/// </summary>
		public static void Fill(object obj, int depth)
		{
			foreach (var field in SerializedFields(obj.GetType()))
			{
				if (field.GetValue(obj) == null && field.GetCustomAttributes(typeof(OptionalAttribute), true).Length == 0)
				{
					field.SetValue(obj, Create(field.FieldType, depth + 1));
				}
			}
		}

		/// <summary>
		/// The [SerializableField] fields of type and its bases.
		/// </summary>
		public static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.GetCustomAttributes(typeof(SerializableFieldAttribute), true).Length > 0)
					{
						yield return field;
					}
				}
			}
		}
	}
}

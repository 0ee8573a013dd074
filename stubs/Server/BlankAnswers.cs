// Part of the stand-in for the game's server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace President.Server
{
	/// <summary>
	/// The plainest answer of a response type: an object made with its own constructor, whose
	/// serialized members left empty are filled (lists and arrays empty, model objects blank in
	/// turn, a few levels deep), then written by the project's ObjSerializer. Abstract types,
	/// references to master data and objects that cannot be made stay null.
	/// </summary>
	public static class BlankAnswers
	{
		private const int MAX_DEPTH = 4;

		/// <summary>
		/// The plain tree (dictionaries, lists, primitives) of a blank T.
		/// </summary>
		public static object For(Type type)
		{
			return ObjSerializer.Serialize(Create(type, 0));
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
			foreach (var field in SerializedFields(type))
			{
				if (field.GetValue(obj) == null)
				{
					field.SetValue(obj, Create(field.FieldType, depth + 1));
				}
			}
			return obj;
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

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace President {
	/// <summary>
	/// Maps the plain tree an IDeserializationRoot walks onto objects, and objects back onto a
	/// plain tree (Dictionary&lt;string, object&gt;, List&lt;object&gt; and primitives).
	/// A class with its own IStaticSerializable or IObjDeserializable Deserialize reads itself;
	/// any other class is read field by field through its [SerializableField] keys. A [SuperClass]
	/// base reads its discriminator key and builds the [SubClass] type SubClassTable gives for it.
	/// DateTime is stored as unix seconds (UTC) and TimeSpan as seconds.
	/// </summary>
	public static class ObjSerializer {

		static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// One [SerializableField] member of a class, with the flags read from its attributes.
		/// </summary>
		class FieldEntry {
			public FieldInfo field;
			public PropertyInfo property;
			public Type type;
			public string name;
			public DicKey key;
			public bool optional;
			public bool notNull;
			public bool generateDefault;
			public bool dontSerialize;
			public bool dontSerializeNull;

			public object GetValue(object obj) {
				return field != null ? field.GetValue(obj) : property.GetValue(obj, null);
			}

			public void SetValue(object obj, object value) {
				if (field != null) {
					field.SetValue(obj, value);
				} else if (property.CanWrite) {
					property.SetValue(obj, value, null);
				}
			}
		}

		static readonly ConcurrentDictionary<Type, FieldEntry[]> s_fields = new ConcurrentDictionary<Type, FieldEntry[]>();
		static readonly ConcurrentDictionary<Type, SuperClassAttribute> s_superClasses = new ConcurrentDictionary<Type, SuperClassAttribute>();
		static readonly ConcurrentDictionary<string, DicKey> s_keys = new ConcurrentDictionary<string, DicKey>();
		/// <summary>
		/// How many objects of each type the field-by-field reader built; Dump prints it.
		/// </summary>
		static readonly ConcurrentDictionary<Type, int> s_reflectionReads = new ConcurrentDictionary<Type, int>();

		#region Deserialize

		public static T Deserialize<T>(IDeserializationRoot root, SerializationContext ctx = null) {
			return (T)Deserialize(typeof(T), root, ctx);
		}

		/// <summary>
		/// Any failure comes out as FailedToDeserializeException holding where it happened.
		/// </summary>
		public static object Deserialize(Type type, IDeserializationRoot root, SerializationContext ctx = null) {
			if (ctx == null) {
				ctx = new SerializationContext();
			}
			try {
				return DeserializeImpl(ctx, type, root);
			} catch (Exception e) when (!(e is FailedToDeserializeException)) {
				throw new FailedToDeserializeException(ctx, e);
			}
		}

		/// <summary>
		/// Reads the current node of root as type. A null node gives null, or the default of a
		/// value type.
		/// </summary>
		public static object DeserializeImpl(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (root == null || root.isNull) {
				return DefaultOf(type);
			}
			var underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null) {
				type = underlying;
			}

			if (type == typeof(object)) {
				return ToPlain(root);
			}
			if (type == typeof(string)) {
				return root.isString ? root.stringValue : Convert.ToString(root.rawValue, CultureInfo.InvariantCulture);
			}
			if (type == typeof(int)) {
				return root.intValue;
			}
			if (type == typeof(long)) {
				return root.longValue;
			}
			if (type == typeof(float)) {
				return root.floatValue;
			}
			if (type == typeof(double)) {
				return root.doubleValue;
			}
			if (type == typeof(bool)) {
				return root.boolValue;
			}
			if (type.IsPrimitive || type == typeof(decimal)) {
				return Convert.ChangeType(root.rawValue, type, CultureInfo.InvariantCulture);
			}
			if (type.IsEnum) {
				return DeserializeEnum(ctx, type, root);
			}
			if (type == typeof(DateTime)) {
				return DeserializeDateTime(ctx, type, root);
			}
			if (type == typeof(TimeSpan)) {
				return DeserializeTimeSpan(ctx, type, root);
			}
			if (type == typeof(XorInt)) {
				return new XorInt(root.intValue, ctx);
			}
			if (type == typeof(XorFloat)) {
				return new XorFloat(root.floatValue, ctx);
			}
			if (IsPolymorphic(type)) {
				return DeserializeObject(ctx, type, root);
			}
			return DeserializeConcrete(ctx, Labelled(type, root), root);
		}

		/// <summary>
		/// The subclass of a concrete family member that its record's label names (a login's
		/// building of type OBJECT is a BlankBuildingModel), or type itself.
		/// </summary>
		static Type Labelled(Type type, IDeserializationRoot root) {
			var attr = GetSuperClass(type);
			if (attr == null || !root.ContainsKey(GetKey(attr.superClassMemberName))) {
				return type;
			}
			root.Push(GetKey(attr.superClassMemberName));
			var label = Convert.ToString(root.rawValue, CultureInfo.InvariantCulture);
			root.Pop();
			return SubClassTable.GetClasses(attr.targetEnum).FirstOrDefault(t => t.IsSubclassOf(type) && t.GetCustomAttributes(typeof(SubClassAttribute), false).Cast<SubClassAttribute>()
				.Any(x => x.label.ToString() == label || Convert.ToInt64(x.label).ToString(CultureInfo.InvariantCulture) == label)) ?? type;
		}

		/// <summary>
		/// Reads a [SuperClass] family member: the discriminator key picks the subclass, which is
		/// then read as itself. A type without [SuperClass] is read as it is.
		/// </summary>
		public static object DeserializeObject(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (root == null || root.isNull) {
				return DefaultOf(type);
			}
			var attr = GetSuperClass(type);
			if (attr == null) {
				return DeserializeConcrete(ctx, type, root);
			}

			var key = GetKey(attr.superClassMemberName);
			if (!root.ContainsKey(key)) {
				throw new FieldNotFoundException(ctx, type, attr.superClassMemberName);
			}
			root.Push(key);
			object label;
			try {
				label = root.isString ? Enum.Parse(attr.targetEnum, root.stringValue) : Enum.ToObject(attr.targetEnum, root.longValue);
			} catch (ArgumentException) {
				throw new SubClassNotFoundException(ctx, type, root.rawValue);
			} finally {
				root.Pop();
			}

			var subClass = SubClassTable.GetClass(attr, label);
			if (subClass == null || !type.IsAssignableFrom(subClass)) {
				throw new SubClassNotFoundException(ctx, type, label);
			}

			ctx.PushType(subClass);
			try {
				return DeserializeConcrete(ctx, subClass, root);
			} catch (Exception e) when (!(e is FailedToDeserializeException)) {
				throw new FailedToDeserializeException(ctx, e);
			} finally {
				ctx.Pop();
			}
		}

		/// <summary>
		/// Builds type and lets it read itself through IObjDeserializable.
		/// </summary>
		public static object DeserializeIObjSerializable(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (root == null || root.isNull) {
				return DefaultOf(type);
			}
			if (!typeof(IObjDeserializable).IsAssignableFrom(type)) {
				return DeserializeImpl(ctx, type, root);
			}
			var obj = CreateInstance(type);
			((IObjDeserializable)obj).Deserialize(ctx, root);
			OnDeserialize(obj);
			return obj;
		}

		/// <summary>
		/// Builds type and lets it read itself through IStaticSerializable.
		/// </summary>
		public static object DeserializeIStaticSerializable(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (root == null || root.isNull) {
				return DefaultOf(type);
			}
			if (!typeof(IStaticSerializable).IsAssignableFrom(type)) {
				return DeserializeImpl(ctx, type, root);
			}
			var obj = CreateInstance(type);
			((IStaticSerializable)obj).Deserialize(ctx, root);
			OnDeserialize(obj);
			return obj;
		}

		/// <summary>
		/// An enum is stored by name, or by number. Returns the boxed enum value.
		/// </summary>
		public static object DeserializeEnum(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (root == null || root.isNull) {
				return Activator.CreateInstance(type);
			}
			if (root.isString) {
				return Enum.Parse(type, root.stringValue);
			}
			return Enum.ToObject(type, root.longValue);
		}

		/// <summary>
		/// Seconds, returned as a boxed TimeSpan.
		/// </summary>
		public static object DeserializeTimeSpan(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (root == null || root.isNull) {
				return TimeSpan.Zero;
			}
			return TimeSpan.FromSeconds(root.doubleValue);
		}

		/// <summary>
		/// Unix seconds, returned as a boxed UTC DateTime.
		/// </summary>
		public static object DeserializeDateTime(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (root == null || root.isNull) {
				return default(DateTime);
			}
			return s_epoch.AddSeconds(root.longValue);
		}

		/// <summary>
		/// Fills obj from the [SerializableField] keys of the dictionary at root. A missing key
		/// throws FieldNotFoundException unless the member is [Optional] (or TemporaryOptional,
		/// OptionalField); an optional member then keeps its initializer.
		/// </summary>
		public static void DeserializeFields(SerializationContext ctx, object obj, IDeserializationRoot root) {
			if (ctx == null) {
				ctx = new SerializationContext();
			}
			var type = obj.GetType();
			s_reflectionReads.AddOrUpdate(type, 1, (t, n) => n + 1);

			foreach (var f in GetFields(type)) {
				ctx.PushKey(f.name, f.type);
				try {
					if (root.TryPush(f.key)) {
						object value;
						try {
							value = DeserializeImpl(ctx, f.type, root);
						} finally {
							root.Pop();
						}
						if (value == null && f.generateDefault) {
							value = CreateInstance(f.type);
						} else if (value == null && f.notNull) {
							throw new FieldNotFoundException(ctx, type, f.name);
						}
						f.SetValue(obj, value);
					} else if (f.optional) {
						if (f.generateDefault && f.GetValue(obj) == null) {
							f.SetValue(obj, CreateInstance(f.type));
						}
					} else {
						throw new FieldNotFoundException(ctx, type, f.name);
					}
				} catch (Exception e) when (!(e is FailedToDeserializeException)) {
					throw new FailedToDeserializeException(ctx, e);
				} finally {
					ctx.Pop();
				}
			}
		}

		/// <summary>
		/// Reads a type that is not dispatched by label: one that reads itself, a collection, or a
		/// class read field by field.
		/// </summary>
		static object DeserializeConcrete(SerializationContext ctx, Type type, IDeserializationRoot root) {
			if (typeof(IStaticSerializable).IsAssignableFrom(type)) {
				return DeserializeIStaticSerializable(ctx, type, root);
			}
			if (typeof(IObjDeserializable).IsAssignableFrom(type)) {
				return DeserializeIObjSerializable(ctx, type, root);
			}
			if (type.IsArray) {
				return DeserializeArray(ctx, type, root);
			}
			var dictionaryArgs = GetGenericArguments(type, typeof(IDictionary<,>));
			if (dictionaryArgs != null) {
				return DeserializeDictionary(ctx, type, dictionaryArgs[0], dictionaryArgs[1], root);
			}
			var collectionArgs = GetGenericArguments(type, typeof(ICollection<>));
			if (collectionArgs != null) {
				return DeserializeCollection(ctx, type, collectionArgs[0], root);
			}

			var obj = CreateInstance(type);
			DeserializeFields(ctx, obj, root);
			OnDeserialize(obj);
			return obj;
		}

		static object DeserializeArray(SerializationContext ctx, Type type, IDeserializationRoot root) {
			var elementType = type.GetElementType();
			if (elementType == typeof(byte) && root.rawValue is byte[]) {
				return root.rawValue;
			}
			var list = new List<object>();
			ReadList(ctx, elementType, root, list.Add);
			var array = Array.CreateInstance(elementType, list.Count);
			for (var i = 0; i < list.Count; i++) {
				array.SetValue(list[i], i);
			}
			return array;
		}

		/// <summary>
		/// List&lt;T&gt;, HashSet&lt;T&gt; and other collections with Add(T).
		/// </summary>
		static object DeserializeCollection(SerializationContext ctx, Type type, Type elementType, IDeserializationRoot root) {
			var collection = CreateInstance(type);
			var list = collection as IList;
			if (list != null) {
				ReadList(ctx, elementType, root, x => list.Add(x));
			} else {
				var add = typeof(ICollection<>).MakeGenericType(elementType).GetMethod("Add");
				ReadList(ctx, elementType, root, x => add.Invoke(collection, new[] { x }));
			}
			return collection;
		}

		static void ReadList(SerializationContext ctx, Type elementType, IDeserializationRoot root, Action<object> add) {
			var index = 0;
			root.EachList(() => {
				ctx.PushIndex(index, elementType);
				try {
					add(DeserializeImpl(ctx, elementType, root));
				} catch (Exception e) when (!(e is FailedToDeserializeException)) {
					throw new FailedToDeserializeException(ctx, e);
				} finally {
					ctx.Pop();
				}
				index++;
			});
		}

		/// <summary>
		/// Keys are strings in the tree; they are parsed into the key type (enum names, numbers).
		/// </summary>
		static object DeserializeDictionary(SerializationContext ctx, Type type, Type keyType, Type valueType, IDeserializationRoot root) {
			var dictionary = (IDictionary)CreateInstance(type);
			root.EachDic(key => {
				ctx.PushKey(key, valueType);
				try {
					object k;
					if (keyType == typeof(string)) {
						k = key;
					} else if (keyType.IsEnum) {
						k = Enum.Parse(keyType, key);
					} else {
						k = Convert.ChangeType(key, keyType, CultureInfo.InvariantCulture);
					}
					dictionary[k] = DeserializeImpl(ctx, valueType, root);
				} catch (Exception e) when (!(e is FailedToDeserializeException)) {
					throw new FailedToDeserializeException(ctx, e);
				} finally {
					ctx.Pop();
				}
			});
			return dictionary;
		}

		/// <summary>
		/// An object-typed member keeps the plain tree.
		/// </summary>
		static object ToPlain(IDeserializationRoot root) {
			if (root.isNull) {
				return null;
			}
			if (root.isDictionary) {
				var dictionary = new Dictionary<string, object>();
				root.EachDic(key => dictionary[key] = ToPlain(root));
				return dictionary;
			}
			if (root.isList) {
				var list = new List<object>();
				root.EachList(() => list.Add(ToPlain(root)));
				return list;
			}
			return root.rawValue;
		}

		static void OnDeserialize(object obj) {
			var handler = obj as IDeserializationHandler;
			if (handler != null) {
				handler.OnDeserialize();
			}
		}

		#endregion

		#region Serialize

		/// <summary>
		/// Returns the plain tree of obj: Dictionary&lt;string, object&gt; for classes and
		/// dictionaries, List&lt;object&gt; for collections, and primitives (enums by name,
		/// DateTime as unix seconds, TimeSpan as seconds, Xor values as plain numbers).
		/// </summary>
		public static object Serialize(object obj, SerializationContext ctx = null) {
			if (ctx == null) {
				ctx = new SerializationContext();
			}
			return SerializeImpl(obj, ctx);
		}

		static object SerializeImpl(object obj, SerializationContext ctx) {
			if (obj == null) {
				return null;
			}
			var type = obj.GetType();
			if (obj is string || type.IsPrimitive || obj is decimal || obj is byte[]) {
				return obj;
			}
			if (type.IsEnum) {
				return obj.ToString();
			}
			if (obj is DateTime) {
				var time = (DateTime)obj;
				if (time.Kind == DateTimeKind.Local) {
					time = time.ToUniversalTime();
				}
				// Whole seconds by integer ticks: a double rounds DateTime.MaxValue up past the last second.
				long ticks = time.Ticks - s_epoch.Ticks;
				return SecondsToObject(ticks / TimeSpan.TicksPerSecond - (ticks % TimeSpan.TicksPerSecond < 0 ? 1 : 0));
			}
			if (obj is TimeSpan) {
				return SecondsToObject((long)((TimeSpan)obj).TotalSeconds);
			}
			if (obj is XorInt) {
				return (int)(XorInt)obj;
			}
			if (obj is XorFloat) {
				return (float)(XorFloat)obj;
			}
			var serializable = obj as IObjSerializable;
			if (serializable != null) {
				return serializable.Serialize(ctx);
			}
			var dictionary = obj as IDictionary;
			if (dictionary != null) {
				var ret = new Dictionary<string, object>();
				foreach (DictionaryEntry kv in dictionary) {
					ret[Convert.ToString(kv.Key, CultureInfo.InvariantCulture)] = SerializeImpl(kv.Value, ctx);
				}
				return ret;
			}
			var fields = GetFields(type);
			var enumerable = obj as IEnumerable;
			if (enumerable != null && fields.Length == 0) {
				var ret = new List<object>();
				foreach (var o in enumerable) {
					ret.Add(SerializeImpl(o, ctx));
				}
				return ret;
			}
			return SerializeFields(obj, type, fields, ctx);
		}

		/// <summary>
		/// Seconds fit an int for the times the game uses; others stay long.
		/// </summary>
		static object SecondsToObject(long seconds) {
			if (seconds >= int.MinValue && seconds <= int.MaxValue) {
				return (int)seconds;
			}
			return seconds;
		}

		/// <summary>
		/// A [SubClass] object also gets its label under the discriminator key of its family.
		/// </summary>
		static Dictionary<string, object> SerializeFields(object obj, Type type, FieldEntry[] fields, SerializationContext ctx) {
			var ret = new Dictionary<string, object>();
			foreach (var f in fields) {
				if (f.dontSerialize) {
					continue;
				}
				var value = f.GetValue(obj);
				if (value == null && f.dontSerializeNull) {
					continue;
				}
				ret[f.name] = SerializeImpl(value, ctx);
			}

			var subClass = (SubClassAttribute)type.GetCustomAttributes(typeof(SubClassAttribute), false).FirstOrDefault();
			var superClass = GetSuperClass(type);
			if (subClass != null && superClass != null && !ret.ContainsKey(superClass.superClassMemberName)) {
				ret[superClass.superClassMemberName] = superClass.passType == SuperClass.Type.STRING
					? (object)subClass.label.ToString()
					: Convert.ToInt32(subClass.label, CultureInfo.InvariantCulture);
			}
			return ret;
		}

		#endregion

		/// <summary>
		/// Logs how many objects of each type were read field by field (types that have no
		/// Deserialize of their own), most first. It counts a snapshot: the asset loader's threads
		/// may still be reading, and sorting the live dictionary as it grows throws.
		/// </summary>
		public static void Dump() {
			foreach (var kv in s_reflectionReads.ToArray().OrderByDescending(x => x.Value)) {
				Debug.Log(string.Format("ObjSerializer: {0} read by reflection {1} times", kv.Key.FullName, kv.Value));
			}
		}

		#region Type information

		static object DefaultOf(Type type) {
			return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
		}

		static object CreateInstance(Type type) {
			return Activator.CreateInstance(type, true);
		}

		static DicKey GetKey(string name) {
			return s_keys.GetOrAdd(name, x => new DicKey(x));
		}

		static SuperClassAttribute GetSuperClass(Type type) {
			return s_superClasses.GetOrAdd(type, t => (SuperClassAttribute)t.GetCustomAttributes(typeof(SuperClassAttribute), true).FirstOrDefault());
		}

		/// <summary>
		/// Dispatched by label: a type that declares [SuperClass] itself, or an abstract type or
		/// interface of such a family. A concrete member of a family is read as declared, or as the
		/// subclass of it that its record's label names (Labelled).
		/// </summary>
		static bool IsPolymorphic(Type type) {
			if (type.IsValueType || type.IsSealed) {
				return false;
			}
			if (type.IsDefined(typeof(SuperClassAttribute), false)) {
				return true;
			}
			return (type.IsAbstract || type.IsInterface) && GetSuperClass(type) != null;
		}

		/// <summary>
		/// The type arguments of the generic interface definition type implements, or null.
		/// </summary>
		static Type[] GetGenericArguments(Type type, Type definition) {
			if (type.IsInterface && type.IsGenericType && type.GetGenericTypeDefinition() == definition) {
				return type.GetGenericArguments();
			}
			foreach (var i in type.GetInterfaces()) {
				if (i.IsGenericType && i.GetGenericTypeDefinition() == definition) {
					return i.GetGenericArguments();
				}
			}
			return null;
		}

		/// <summary>
		/// [SerializableField] fields and properties of type and its bases, base members first.
		/// </summary>
		static FieldEntry[] GetFields(Type type) {
			return s_fields.GetOrAdd(type, CollectFields);
		}

		static FieldEntry[] CollectFields(Type type) {
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
				chain.Insert(0, t);
			}

			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			var ret = new List<FieldEntry>();
			foreach (var t in chain) {
				foreach (var field in t.GetFields(flags)) {
					var entry = CreateEntry(field, field.FieldType);
					if (entry != null) {
						entry.field = field;
						ret.Add(entry);
					}
				}
				foreach (var property in t.GetProperties(flags)) {
					if (property.GetIndexParameters().Length != 0) {
						continue;
					}
					var entry = CreateEntry(property, property.PropertyType);
					if (entry != null) {
						entry.property = property;
						ret.Add(entry);
					}
				}
			}
			return ret.ToArray();
		}

		static FieldEntry CreateEntry(MemberInfo member, Type type) {
			var attr = (SerializableFieldAttribute)member.GetCustomAttributes(typeof(SerializableFieldAttribute), true).FirstOrDefault();
			if (attr == null) {
				return null;
			}
			var optional = (OptionalAttribute)member.GetCustomAttributes(typeof(OptionalAttribute), true).FirstOrDefault();
			return new FieldEntry {
				type = type,
				name = attr.fieldName,
				key = GetKey(attr.fieldName),
				optional = optional != null,
				notNull = optional != null && optional.notNull,
				generateDefault = optional != null && optional.generateDefault,
				dontSerialize = member.IsDefined(typeof(DontSerializeAttribute), true),
				dontSerializeNull = member.IsDefined(typeof(DontSerializeNullAttribute), true),
			};
		}

		#endregion
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace President {
	/// <summary>
	/// Managed cursor over a plain object tree: dictionaries (string keys), lists and primitives,
	/// as MiniJSON, MsgPack.Deserialize and ObjSerializer.Serialize make them. It follows the
	/// contract of NativePureObjectRoot: Push moves into a child, Pop returns to the parent.
	/// </summary>
	public class DeserializationRoot : IDeserializationRoot {

		readonly List<object> m_stack = new List<object>();
		/// <summary>
		/// The key (string) or index (int) of each pushed node, for error messages.
		/// </summary>
		readonly List<object> m_path = new List<object>();

		public DeserializationRoot(object obj) {
			m_stack.Add(obj);
		}

		object current {
			get { return m_stack[m_stack.Count - 1]; }
		}

		void Push(object value, object pathSegment) {
			m_stack.Add(value);
			m_path.Add(pathSegment);
		}

		public void Pop() {
			m_stack.RemoveAt(m_stack.Count - 1);
			m_path.RemoveAt(m_path.Count - 1);
		}

		public bool isNull {
			get { return current == null; }
		}

		public bool isString {
			get { return current is string; }
		}

		public bool isNumber {
			get {
				var o = current;
				return o is long || o is int || o is double || o is float || o is ulong || o is uint
					|| o is short || o is ushort || o is byte || o is sbyte || o is decimal;
			}
		}

		public bool isList {
			get { return current is IList && !(current is byte[]); }
		}

		public bool isDictionary {
			get { return current is IDictionary; }
		}

		public int listCount {
			get { return ((IList)current).Count; }
		}

		public int dictionaryCount {
			get { return ((IDictionary)current).Count; }
		}

		/// <summary>
		/// A number reads as its invariant text.
		/// </summary>
		public string stringValue {
			get {
				var o = current;
				if (o == null || o is string) {
					return (string)o;
				}
				return Convert.ToString(o, CultureInfo.InvariantCulture);
			}
		}

		public object rawValue {
			get { return current; }
		}

		public int intValue {
			get { return Convert.ToInt32(current, CultureInfo.InvariantCulture); }
		}

		public long longValue {
			get { return Convert.ToInt64(current, CultureInfo.InvariantCulture); }
		}

		public float floatValue {
			get { return Convert.ToSingle(current, CultureInfo.InvariantCulture); }
		}

		public double doubleValue {
			get { return Convert.ToDouble(current, CultureInfo.InvariantCulture); }
		}

		public bool boolValue {
			get { return Convert.ToBoolean(current, CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// A missing key throws KeyNotFoundException naming the key and where it was looked for.
		/// </summary>
		public IDeserializationRoot Push(DicKey key) {
			var dic = AsDictionary(key);
			if (!dic.Contains(key.key)) {
				throw new KeyNotFoundException(string.Format("key \"{0}\" not found at \"{1}\"", key.key, path));
			}
			Push(dic[key.key], key.key);
			return this;
		}

		public IDeserializationRoot Push(int key) {
			var list = current as IList;
			if (list == null) {
				throw new InvalidOperationException(string.Format("[{0}] read from a value that is not a list at \"{1}\"", key, path));
			}
			Push(list[key], key);
			return this;
		}

		public bool TryPush(DicKey key) {
			var dic = AsDictionary(key);
			if (!dic.Contains(key.key)) {
				return false;
			}
			Push(dic[key.key], key.key);
			return true;
		}

		public bool ContainsKey(DicKey key) {
			var dic = current as IDictionary;
			return dic != null && dic.Contains(key.key);
		}

		/// <summary>
		/// The callback sees each value as current and gets its key; it must leave the stack as
		/// it found it.
		/// </summary>
		public void EachDic(Action<string> callback) {
			var dic = (IDictionary)current;
			var entries = new List<DictionaryEntry>(dic.Count);
			foreach (DictionaryEntry kv in dic) {
				entries.Add(kv);
			}
			foreach (var kv in entries) {
				var key = Convert.ToString(kv.Key, CultureInfo.InvariantCulture);
				Push(kv.Value, key);
				callback(key);
				Pop();
			}
		}

		public void EachList(Action callback) {
			var list = (IList)current;
			int i, n = list.Count;
			for (i = 0; i < n; ++i) {
				Push(list[i], i);
				callback();
				Pop();
			}
		}

		IDictionary AsDictionary(DicKey key) {
			var dic = current as IDictionary;
			if (dic == null) {
				throw new InvalidOperationException(string.Format("key \"{0}\" read from a value that is not a dictionary at \"{1}\"", key.key, path));
			}
			return dic;
		}

		/// <summary>
		/// Where the cursor stands, e.g. "[3].passiveSkills[0]".
		/// </summary>
		string path {
			get {
				var builder = new StringBuilder();
				foreach (var s in m_path) {
					if (s is int) {
						builder.Append('[').Append((int)s).Append(']');
					} else {
						if (builder.Length > 0) {
							builder.Append('.');
						}
						builder.Append(s);
					}
				}
				return builder.ToString();
			}
		}
	}
}

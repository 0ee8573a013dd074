/*
 * A reader over a deserialized value. It has type checks, list and dictionary counts, and typed
 * reads such as string, int, long, float, double and bool.
 */
using System;

namespace President {
	public interface IDeserializationRoot {

		bool isNull { get; }
		bool isString { get; }
		bool isNumber { get; }
		bool isList { get; }
		bool isDictionary { get; }
		int listCount { get; }
		int dictionaryCount { get; }

		string stringValue { get; }
		object rawValue { get; }
		int intValue { get; }
		long longValue { get; }
		float floatValue { get; }
		double doubleValue { get; }
		bool boolValue { get; }

		/// <summary>
		/// Push takes a DicKey or an int index and returns a root; Pop takes no argument, and
		/// TryPush reports success as a bool.
		/// </summary>
		IDeserializationRoot Push(President.DicKey key);
		IDeserializationRoot Push(int key);
		void Pop();
		bool TryPush(President.DicKey key);
		bool ContainsKey(President.DicKey key);
		void EachDic(Action<string> callback);
		void EachList(Action callback);
	}
}

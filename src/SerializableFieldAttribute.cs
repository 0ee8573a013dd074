using System;

namespace President {
	/// <summary>
	/// Marks a field (or property) that ObjSerializer reads from and writes to the key fieldName.
	/// description only documents the key.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class SerializableFieldAttribute : Attribute {

		public string fieldName { get; private set; }
		public string description { get; private set; }

		public SerializableFieldAttribute(string key) {
			fieldName = key;
		}

		public SerializableFieldAttribute(string key, string desc) : this(key) {
			description = desc;
		}
	}
}

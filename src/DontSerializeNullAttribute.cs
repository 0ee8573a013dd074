using System;

namespace President {
	/// <summary>
	/// The key is left out when the field is null, instead of being written as nil.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class DontSerializeNullAttribute : Attribute {
	}
}

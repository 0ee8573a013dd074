using System;

namespace President {
	/// <summary>
	/// The field is read but never written.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class DontSerializeAttribute : Attribute {
	}
}

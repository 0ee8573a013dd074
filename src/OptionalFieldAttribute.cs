using System;

namespace President {
	/// <summary>
	/// Read as Optional.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class OptionalFieldAttribute : OptionalAttribute {
	}
}

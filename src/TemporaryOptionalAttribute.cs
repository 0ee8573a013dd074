using System;

namespace President {
	/// <summary>
	/// Read as Optional; it marks a key that older data may still lack.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class TemporaryOptionalAttribute : OptionalAttribute {
	}
}

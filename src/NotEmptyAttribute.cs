using System;

namespace President {
	/// <summary>
	/// Schema note: the value is expected to be non-empty (non-zero).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class NotEmptyAttribute : Attribute {
	}
}

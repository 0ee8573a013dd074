using System;

namespace President {
	/// <summary>
	/// Marks the static method DummyValue calls to build a dummy instance of its class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	public class CustomDummyAttribute : Attribute {
	}
}

using System;

namespace President {
	/// <summary>
	/// Marks a static self-test method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	public class UnitTestAttribute : Attribute {
	}
}

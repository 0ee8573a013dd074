using System;

namespace President {
	/// <summary>
	/// The key may be absent; the field then keeps its initializer. With generateDefault an absent
	/// or null value becomes a new instance of the field type; with notNull a null value present in
	/// the data is refused.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class OptionalAttribute : Attribute {

		public bool notNull { get; set; }
		public bool generateDefault { get; set; }
	}
}

using System;

namespace President {
	/// <summary>
	/// Documentation text of a serialized class or field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public class DescribeAttribute : Attribute {

		public string description { get; private set; }

		public DescribeAttribute(string description) {
			this.description = description;
		}
	}
}

using System;

namespace President {
	/// <summary>
	/// Gives a class its label within the family of its [SuperClass] base. label is the boxed
	/// enum value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public class SubClassAttribute : Attribute {

		public object label { get; private set; }

		public SubClassAttribute(object label) {
			this.label = label;
		}

		public SubClassAttribute(Type enumType, long value) {
			this.label = Enum.ToObject(enumType, value);
		}
	}
}

using System;

namespace President {
	/// <summary>
	/// Marks the base of a polymorphic family. The key superClassMemberName holds a label of
	/// targetEnum, and SubClassTable maps that label to the [SubClass] type to build.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true, AllowMultiple = false)]
	public class SuperClassAttribute : SuperClass {

		public System.Type targetEnum { get; private set; }
		public string superClassMemberName { get; private set; }
		public Type passType { get; private set; }

		public SuperClassAttribute(System.Type type, string superClassMemberName, Type passType) {
			this.targetEnum = type;
			this.superClassMemberName = superClassMemberName;
			this.passType = passType;
		}
	}
}

using System;

namespace President {
	/// <summary>
	/// Base of SuperClassAttribute that holds the label kinds, so they read as SuperClass.Type as
	/// well as SuperClassAttribute.Type.
	/// </summary>
	public abstract class SuperClass : Attribute {

		/// <summary>
		/// How the subclass label is stored under the discriminator key: as the enum name or as
		/// its number.
		/// </summary>
		public enum Type {
			STRING,
			INT,
		}
	}
}

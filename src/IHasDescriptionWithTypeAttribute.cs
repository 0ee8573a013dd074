/*
 * Returns a description string that depends on the given Type.
 */
using System;

namespace President {
	public interface IHasDescriptionWithTypeAttribute {

		string GetDescription(Type t);
	}
}

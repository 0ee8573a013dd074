/*
 * Exposes a sequence of IValidatable objects for callers to validate.
 */
using System.Collections;
using System.Collections.Generic;

namespace President {
	public interface IHasValidatables {

		IEnumerable<President.IValidatable> validatables { get; }
	}

}

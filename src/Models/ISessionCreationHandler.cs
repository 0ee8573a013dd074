/*
 * Parameterless callback named for the creation of a session.
 */
using UnityEngine;

namespace President.Models {
	public interface ISessionCreationHandler {

		void OnSessionCreate();
	}
}

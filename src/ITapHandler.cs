/*
 * Tap handler; RespondTo returns a bool telling whether the tap was handled.
 */
using UnityEngine;

namespace President {
	public interface ITapHandler {

		bool RespondTo();
	}


}

/*
 * Gives the current IMobPath, advances a position by a value through out parameters, and steps
 * back.
 */
using UnityEngine;

namespace President.Grid {
	public interface IMobMovement {

		IMobPath GetCurrentPath();

		void MovePosition(float value, bool next, out Vector3 position, out float angle);

		void Back();
	}
}

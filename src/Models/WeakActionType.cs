/*
 * Weak action kinds NONE 0, PLOT_MARKER 1, REMOVE_MARKER 2 and TAP 3.
 */
using UnityEngine;

namespace President.Models
{
    public enum WeakActionType {
		NONE=0,
		PLOT_MARKER=1,
		REMOVE_MARKER=2,
		TAP=3,
	}
}

/*
 * Exposes a Unity Color that can be both read and assigned.
 */
using UnityEngine;

namespace President {
	public interface IHasColor {

		Color color { get; set; }
	}
}

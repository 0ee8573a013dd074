/*
 * Exposes a read-only Vector2 shape, such as a width and height.
 */
using UnityEngine;

namespace President {
	public interface IHasShape {
		Vector2 shape { get; }
	}

}

/*
 * Exposes a read-only ColorContainer that other code can query.
 */
using UnityEngine;

namespace President.Grid {
	public interface IColorProvider {

		ColorContainer color { get; }
	}
}

/*
 * Exposes a Locker, which IActionSender inherits.
 */
using UnityEngine;

namespace President {
	public interface ILockable {
		Locker locker { get; }
	}
}

/*
 * Exposes a read-only Logger that belongs to each implementing instance.
 */
using UnityEngine;

namespace President {
	public interface IInstanceLogger {
		Logger logger { get; }
	}
}

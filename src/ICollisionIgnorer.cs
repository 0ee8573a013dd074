/*
 * Exposes a read-only flag telling callers whether to ignore collision.
 */
namespace President {
	public interface ICollisionIgnorer {	
		bool shouldIgnore { get; }
	}
}

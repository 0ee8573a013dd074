/*
 * Exposes a read-only float value that reports progress.
 */
namespace President {

	public interface IProgressable {
		float value { get; }
	}
}

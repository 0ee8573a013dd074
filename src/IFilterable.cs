/*
 * Exposes a read-only Filter for filtering.
 */
namespace President {
	public interface IFilterable {	
		Filter filter { get; }
	}
}

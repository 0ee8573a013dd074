/*
 * Exposes an int rank that can be both read and written.
 */
namespace President.Models {
	
	public interface IHasRank {
		int rank { get; set; }
	}
}

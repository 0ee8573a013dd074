/*
 * Exposes a read-only int user id.
 */
namespace President.Models {
	public interface IHasUserId {
		int id { get; }
	}
}

/*
 * Exposes a read-only float rate.
 */
namespace President.Models {

	public interface IHasRate {

		float rate { get; }
	}
}

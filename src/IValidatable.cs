/*
 * Validate takes no arguments and returns nothing.
 */
namespace President {
	public interface IValidatable {
		void Validate();
	}
}

/*
 * Creates a new IRequester instance on each call to Generate.
 */
namespace President {
	public interface IRequesterGenerator {
		IRequester Generate();
	}
}

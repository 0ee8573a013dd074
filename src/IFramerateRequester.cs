/*
 * Returns the FramerateController.State that the implementer requests.
 */
namespace President {
	public interface IFramerateRequester {

		FramerateController.State GetRate();
	}
}

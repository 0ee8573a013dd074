/*
 * Requester whose only member is Dispose, which releases the requester.
 */
namespace President {
	public interface IRequester {
		void Dispose();
	}
}

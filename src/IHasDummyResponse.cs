/*
 * Returns an untyped object to serve as a dummy response.
 */
namespace President {

    public interface IHasDummyResponse {
        object GetDummyResponse();
    }
}

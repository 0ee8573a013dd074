/*
 * Exposes an Executor<UserModel> and returns a proxy UserModel.
 */
namespace President.Models {

	public interface IHasUserExecutor {

		Executor<UserModel> executor { get; }
 		UserModel GetProxyUser ();
	}
}

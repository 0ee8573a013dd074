/*
 * Returns the IStateHolder that belongs to the implementing object.
 */
namespace President {

	public interface IHasStateHolder {
		IStateHolder GetStateHolder();
	}
}

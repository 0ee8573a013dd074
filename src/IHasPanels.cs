/*
 * Exposes the Panels instance of the implementing object.
 */
namespace President {
	public interface IHasPanels {
		Panels panels { get; }
	}
}

/*
 * Three ground kinds numbered 0 to 2, with NORMAL as the default.
 */
namespace President.Models {

	public enum GroundType {
		NORMAL,
		RIVER,
		SEA,
	}
}

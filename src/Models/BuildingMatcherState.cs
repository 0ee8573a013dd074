/*
 * ANY is 0 and the default, followed by the COMPLETED and INCOMPLETED states.
 */
namespace President.Models {
	public enum BuildingMatcherState {

		ANY,
		COMPLETED,
		INCOMPLETED,
	}
}

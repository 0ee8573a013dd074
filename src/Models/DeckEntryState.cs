/*
 * Three states numbered 0 to 2: BUILDING, BUILDING_PARAM and MISSING.
 */
namespace President.Models {
	public enum DeckEntryState {
		BUILDING,
		BUILDING_PARAM,
		MISSING
	}

}

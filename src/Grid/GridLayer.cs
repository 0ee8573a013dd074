/*
 * Seven layers whose implicit values run 0 to 6, from BUILDING_EFFECT down to BG.
 */
namespace President.Grid {
	public enum GridLayer {

		BUILDING_EFFECT,
		BUILDING,
		GROUND_EFFECT_2,
		GROUND_EFFECT,
		GROUND,
		BG_EFFECT,
		BG,
	}
}

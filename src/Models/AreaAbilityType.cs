/*
 * The enum is internal and visible only inside its assembly, and NONE is 0 and so the default
 * value.
 */
namespace President.Models {
	internal enum AreaAbilityType {
		NONE,
		BUYOUT_PRICE_CHANGE,
		COLLECT_LOGOUT_COIN_COMMERCE,
		METEORITE,
		MOVE_PRICE_CHANGE,
	}
}

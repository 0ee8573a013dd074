/*
 * DEFALUT_PROGRESS is 0 and the default, followed by three specific progress kinds.
 */
namespace President.Models {
	public enum ConditionProgressType {
		DEFALUT_PROGRESS,
		RANDOM_LEVELUP_PROGRESS,
		PVP_JOIN_COUNT_PROGRESS,
		PEOPLE_IN_THE_AREA_PROGRESS
	}
}

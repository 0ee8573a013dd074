/*
 * Strategy identifiers with explicit values 0 to 14; NONE is 0, so a StrategyType field left at
 * its default value reads as NONE.
 */
using UnityEngine;

namespace President.Models.Npc {
	public enum StrategyType {
		NONE = 0,
		BUY_FROM_STORE = 1,
		BUYOUT = 2,
		COLLECT = 3,
		COMPLETE = 4,
		CONNECT_ROAD = 5,
		EXPAND_AREA = 6,
		MOVE_UNSUPPLIED_BUILDING = 7,
		OPEN_ROAD = 8,
		OPTIMIZE_PLACE = 9,
		PLACE_FROM_STORAGE = 10,
		PROMOTION = 11,
		FIX_ROAD = 12,
		STORED_OPERATION = 13,
		INVOKE_ACTIVE_SKILL = 14,
	 }
}

/*
 * Selector identifiers with explicit values 0 to 16; by prefix they fall into PLACING rules,
 * BUILDING_MODEL rules and two unprefixed SELECT rules at 15 and 16.
 */
using UnityEngine;

namespace President.Models.Npc {
	public enum SelectorType {
	    /// <summary>
	    /// NONE is 0, so a SelectorType field left at its default value reads as NONE.
	    /// </summary>
	    NONE = 0,
	    PLACING_CLOSE_TO_HOUSE_IF_PEOPLE_SUPPLIER = 1,
	    PLACING_CONNECT_TO_ROAD = 2,
	    BUILDING_MODEL_FIX_UNSUPPLIED_BUILDING = 3,
	    BUILDING_MODEL_FIX_UNSUPPORTED_HOUSE = 4,
	    PLACING_RECEIVE_MAXIMUM_PEOPLE = 5,
	    PLACING_REJECT_IF_NOT_PLACABLE = 6,
	    PLACING_REJECT_IF_REQUIRE_ROAD = 7,
	    BUILDING_MODEL_REJECT_IF_RESOURCE_IS_FULL = 8,
	    BUILDING_MODEL_SELECT_IF_RESOURCE_IS_NOT_ENOUGH = 9,
	    PLACING_SELECT_OPENED_POSITION = 10,
	    BUILDING_MODEL_SELECT_ROAD_BLOCKING_BUILDING = 11,
	    BUILDING_MODEL_REJECT_IF_ROAD = 12,
	    BUILDING_MODEL_REJECT_IF_UNMOVEABLE = 13,
	    BUILDING_MODEL_FIX_UNAVAILABLE_RESOURCE = 14,
	    SELECT_IF_NO_COMMERCIAL = 15,
	    SELECT_BUILDING_TYPE = 16,
	}
}

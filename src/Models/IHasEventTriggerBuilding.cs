/*
 * The interface has no access modifier, so it is internal, and isTrigger tests a
 * BuildingParameterDef.
 */
using President.Models.Defs;

namespace President.Models {
	///<summary>
	/// イベント発生条件を定義する.
	///</summary>
	interface IHasEventTriggerBuilding {

		bool isTrigger(BuildingParameterDef param);
	}
}

/*
 * Starts a level-up unless the building is already targeted. It chooses the gold variant when the
 * price has gold and the plain action otherwise, and passes the building's next parameter def.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	static class StartLevelUpBuildingActionExtensions
	{	
		public static StartLevelUpBuildingAction LevelUpStart(
			this UserModel user,
			PriceModel price,
			BuildingModel building)
		{
			// 既に昇格アクション中は何もしない
			if (building.IsTargeting ())
				return null;

			// Stays null only on the early return above, which returns before this line is
			// reached.
			StartLevelUpBuildingAction action = null;
			// Example: a price with 20 gold picks StartLevelUpBuildingWithGoldAction, and a price
			// with 0 gold picks the plain action.
			if (price.gold > 0) {
				action = new StartLevelUpBuildingWithGoldAction(user, price, building, building.buildingParam.GetNext());
			} else {
				action = new StartLevelUpBuildingAction(user, price, building, building.buildingParam.GetNext());
			}
			return user.Execute(action);
		}
	}
}

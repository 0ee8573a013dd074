/*
 * Starts a promotion unless the main building is already targeted. It picks the gold variant when
 * the price carries gold and the plain action otherwise, then executes it.
 */
using UnityEngine;

namespace President.Models
{
	static class StartPromotionBuildingActionExtensions
	{	
		public static StartPromotionBuildingAction PromoteStart(this UserModel user, PriceModel price, PromotionContext context)
		{
			// 既に昇格アクション中は何もしない
			if (context.mainBuilding.IsTargeting ())
				return null;
			
			StartPromotionBuildingAction action = null;
			// Example: gold 0 picks StartPromotionBuildingAction, and gold 15 picks
			// StartPromotionBuildingWithGoldAction.
			if (price.gold > 0) {
				action = new StartPromotionBuildingWithGoldAction(user, price, context);
			} else {
				action = new StartPromotionBuildingAction(user, price, context);
			}
			return user.Execute(action);
		}
	}
}

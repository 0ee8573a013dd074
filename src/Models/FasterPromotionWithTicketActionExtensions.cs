/*
 * Picks the ticket action by promotion type: a LevelUpPromotionModel gets the level-up variant,
 * any other gets FasterPromotionWithTicketAction. It then executes the action and returns it.
 */
using UnityEngine;

namespace President.Models
{
	static class FasterPromotionWithTicketActionExtensions
	{	
		public static PresidentAction FasterPromotion(this IHasUserExecutor user, BuildingModel model, PriceModel price, Features features = null)
		{
			PresidentAction action = null;
			if (model.promotion is LevelUpPromotionModel) {
				action = new FasterLevelUpBuildingWithTicketAction (model, price);
			} else {
				action = new FasterPromotionWithTicketAction (model, price);
			}
			user.Execute(action);
			return action;
		}
	}
}

/*
 * Finishes a promotion immediately for gold. It picks the gold level-up action for a
 * LevelUpPromotionModel and FinishPromotionBuildingNowAction otherwise, then executes it. For
 * versions not compatible with S100 it then runs the lottery event actions itself, because the
 * actions run them only for S100-compatible versions.
 */
using UnityEngine;

namespace President.Models
{
	static class FinishPromotionBuildingNowActionExtensions
	{	
		/// <summary>
		/// 引数BuildingModelの指す建物の昇格を完了する。
		/// </summary>
		public static PresidentAction PromoteCompleteNow(this IHasUserExecutor user, BuildingModel model, PriceModel price, Features features = null)
		{
			PresidentAction action = null;
			if (model.promotion is LevelUpPromotionModel) {
				// The level-up variant takes gold as a plain int, so any fractional part of
				// price.gold is dropped.
				action = new FinishLevelUpBuildingWithGoldAction (model, (int)price.gold);
			} else {
				action = new FinishPromotionBuildingNowAction (model, price);
			}
			user.Execute(action);

			// This is the other half of the S100 split: compatible versions run the lottery inside
			// the action, all others run it here after the action.
			if (!VersionContext.IsCompatibleWith(VersionContext.S100)) {
				foreach (var pAction in Session.current.LotteryEventPanel ()) {
					user.Execute(pAction); // action がnullでもExecuteの中でnullチェックするので安心
				}
			}

			return action;
		}
	}
}

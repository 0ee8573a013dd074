/*
 * Chooses how to finish a promotion: a LevelUpPromotionModel gets FinishLevelUpBuildingAction, any
 * other promotion gets FinishPromotionBuildingAction.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// IHasUserExecutorと、BuildingModelの拡張メソッドを公開するクラス
	/// UserExecutorシステムの基盤いじるまでは、こうするのが楽ちん
	/// </summary>
	static class FinishPromotionBuildingActionExtensions
	{	
		/// <summary>
		/// 引数BuildingModelの指す建物の昇格を完了する。
		/// </summary>
		public static PresidentAction PromoteComplete(this IHasUserExecutor user, BuildingModel model)
		{
			PresidentAction action = null;
			if (model.promotion is LevelUpPromotionModel) {
				action = new FinishLevelUpBuildingAction(model);
			} else {
				action = new FinishPromotionBuildingAction(model);
			}
			// Returns whatever the executor returns for the chosen action.
			return user.Execute(action);
		}

	}

}

/*
 * Exposes LevelUpComplete as an extension, which builds a FinishLevelUpBuildingAction for the
 * given building and runs it through the user's executor.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// IHasUserExecutorと、BuildingModelの拡張メソッドを公開するクラス
	/// UserExecutorシステムの基盤いじるまでは、こうするのが楽ちん
	/// </summary>
	static class FinishLevelUpBuildingActionExtensions
	{	
		/// <summary>
		/// 引数BuildingModelの指す建物の昇格を完了する。
		/// </summary>
		public static FinishLevelUpBuildingAction LevelUpComplete(this IHasUserExecutor user, BuildingModel model)
		{
			var action = new FinishLevelUpBuildingAction(model);
			// The generic Execute returns the action already typed as FinishLevelUpBuildingAction.
			return user.Execute<FinishLevelUpBuildingAction>(action);	// 変数化して返す必要はないけど、明示的なキャストが必要
		}

	}

}

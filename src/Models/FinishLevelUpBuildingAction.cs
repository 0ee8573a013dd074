/*
 * Server action that finishes a building's level-up. ExecuteImpl completes the level-up inside the
 * buildings' Modify scope and marks the session dirty. When the version is compatible with S100
 * and the user is manageable, it runs the lottery event actions. Each tracker then gets Promote
 * with no material buildings. FinishImpl reports the building's new parameter to session events
 * when they exist.
 */
using UnityEngine;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 建物の昇格完了サーバーアクション
	/// </summary>
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_completeLevelUp)]
	public class FinishLevelUpBuildingAction : BuildingAction {
		#region ShijimiTrace('s)
		public FinishLevelUpBuildingAction():base(){}

		public FinishLevelUpBuildingAction(BuildingModel building):base(building){}
		#endregion

		#region SocketAction's methods

		#pragma warning disable 665
		/// <summary>昇格の完了</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool ExecuteImpl(UserModel user) {
			var target = GetValue(user.buildings);
			// The completion happens inside the scope returned by Modify, which is disposed as
			// soon as the call returns.
			using (user.buildings.Modify(target, true)) {
				target.PromotionComplete(user, 0);	// timeはbuildings内でDateTime.NowをUTCに変換したものが使われるのでここでは0
			}

			currentSession.SetDirty();

			// For versions not compatible with S100, this action runs no lottery events itself.
			if (VersionContext.IsCompatibleWith(VersionContext.S100)) {
				if(IsManageable(user))
				{
					// 特別招待状イベント確率取得
					foreach(var pAction in Session.current.LotteryEventPanel().NotNull())
					{
						user.Execute(pAction);
					}
				}
			}

			ManipulateDeck(() => {
				foreach(var tracker in currentSession.trackers) {
					// A level-up consumes no other buildings, so trackers get an empty sequence
					// instead of a material list.
					tracker.Promote (target, Enumerable.Empty<BuildingModel> ());
				}
			});

			return true;
		}

		/// <summary>建物データの昇格</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool FinishImpl(UserModel user) {
			var building = GetValue(user.buildings);
			// With no session events, the notification is skipped and only the base finish runs.
			if (user.session.events != null)
				user.session.events.PromoteBuilding(building.buildingParam);
			return base.FinishImpl(user);
		}	
		#endregion
	}

}

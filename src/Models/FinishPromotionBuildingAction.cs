/*
 * Server action that finishes a promotion that uses material buildings. PromotionComplete returns
 * the consumed materials, which are passed on to every tracker. Missions are told about the
 * promoted def when they exist. Lottery events run only when the version is compatible with S100
 * and the user is manageable. FinishImpl reports the new building parameter to session events.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 建物の昇格完了サーバーアクション
	/// </summary>
	[MultiPlayAction(false),
	PresidentAction(ActionType.Building_completePromote)]
	public class FinishPromotionBuildingAction : BuildingAction {
		#region ShijimiTrace('s)
		public FinishPromotionBuildingAction():base(){}

		public FinishPromotionBuildingAction(BuildingModel building):base(building){}
		#endregion

		#region SocketAction's methods

		#pragma warning disable 665
		/// <summary>昇格の完了</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool ExecuteImpl(UserModel user) {
			
			var target = GetValue(user.buildings);
			// The returned materials are the buildings consumed by the promotion; they are handed
			// to the trackers below.
			var materials = user.buildings.PromotionComplete(user, target);

			// Without missions, mission progress is skipped and completion still goes on.
			if(user.missions != null)
			{
				user.missions.PromoteBuilding(target.def);
			}

			currentSession.SetDirty();

			// Older versions get their lottery events elsewhere, not in this action.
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
					tracker.Promote (target, materials);
				}
			});

			return true;
		}

		/// <summary>建物データの昇格</summary>
		/// <returns><c>true</c>, 実行に成功<c>false</c> otherwise.</returns>
		/// <param name="user">User Model.</param>
		public override bool FinishImpl(UserModel user) {
			var building = GetValue(user.buildings);
			if (user.session.events != null)
				user.session.events.PromoteBuilding(building.buildingParam);
			return base.FinishImpl(user);
		}	
		#endregion
	}

}

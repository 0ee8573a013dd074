/*
 * Completes a finished construction without cost. Execute records the mission log, completes the
 * building, marks the session dirty and, under S100 compatibility, runs each lottery event panel
 * action for a manageable user. FinishImpl records the completion in the session events. The
 * Complete extension returns null without acting for a targeting model; without S100
 * compatibility, it runs the lottery actions itself after execution.
 */
using UnityEngine;
using President.Models;


namespace President.Models{
	[PresidentAction(ActionType.Building_complete)]
	[MultiPlayAction(false)]
	public class FinishBuildingAction : BuildingAction{

		public FinishBuildingAction() {}
		public FinishBuildingAction(BuildingModel building) : base(building) {
		}

		public override bool ExecuteImpl(UserModel user){

			BuildingModel building = GetValue(user.buildings);

			// ミッションのログを記録する
			if( user.missions != null )
			{
				user.missions.CompleteBuilding( building.def );
			}

			user.buildings.Complete( user, building);
			
			currentSession.SetDirty();

			// The two compatibility checks exclude each other, so the lottery runs in at most one
			// place: here for S100 sessions and in the extension otherwise.
			if( VersionContext.IsCompatibleWith(VersionContext.S100) )
			{
				// 購入ガチャのフラグが立っている場合、GA記録と抽選を行う
				if( IsManageable(user) )
				{
					var eventpanel = Session.current.LotteryEventPanel();
					foreach( var x in eventpanel.NotNull() )
					{
						user.Execute(x);				
					}
				}
			}

			return true;
		}
		
		public override bool FinishImpl(UserModel user){
			BuildingModel building = GetValue(user.buildings);

			// YieldエリアイベントのLogを保存するステップ
			if( user.session.events != null )
			{
				user.session.events.CompleteBuilding( building.def );
			}

			return base.FinishImpl(user);
		}
	}

	internal static class FinishBuildingActionExtensions{
		public static FinishBuildingAction Complete(this IHasUserExecutor user, BuildingModel model, Features features = null){
			// A targeting model gives a null result, which callers must handle.
			if (model.IsTargeting()) {
				return null;
			}

			var action = new FinishBuildingAction(model);
			user.Execute(action);

			// On this path the lottery actions run without the IsManageable check used inside
			// Execute.
			if( !VersionContext.IsCompatibleWith(VersionContext.S100) )
			{
				// 購入ガチャのフラグが立っている場合、GA記録と抽選を行う
				var eventpanel = Session.current.LotteryEventPanel();
				foreach( var x in eventpanel.NotNull() )
				{
					user.Execute(x);				
				}
			}

			return action;
		}
	}
}

/*
 * Completes construction at once for gold. The gold amount is taken from the price at construction
 * and serialized. Prepare charges a gold-only price rebuilt from that amount when the user may
 * manage the building. Execute and FinishImpl then follow the same steps as free completion:
 * mission log, Complete, dirty session, lottery actions under S100 compatibility, then session
 * event logging.
 */
using UnityEngine;
using President.Models;


namespace President.Models{
	[PresidentAction(ActionType.Building_completeWithGold)]
	[MultiPlayAction(true)]
	public class FinishBuildingNowAction : BuildingAction{
		[SerializableField("gold")]
		protected int m_gold;

		public FinishBuildingNowAction() {}

		public FinishBuildingNowAction(BuildingModel building, PriceModel price) : base(building) {
			// The cast truncates the price's gold to int, and only this value is used when
			// charging.
			m_gold = (int)price.gold;
		}

		protected PriceModel price {
			// Rebuilt on each read, with every amount but gold set to zero.
			get{ return new PriceModel(0L,m_gold,0L); }
		}

		public override bool PrepareImpl(UserModel context){

			if(IsManageable(context))
			{
				context.Pay(price);
			}

			return base.PrepareImpl(context);
		}
		
		public override bool  ExecuteImpl(UserModel user){
			BuildingModel building = GetValue(user.buildings);

			// ミッションのログを記録する
			if( user.missions != null )
			{
				user.missions.CompleteBuilding( building.def );
			}
			
			user.buildings.Complete( user, building);
			
			currentSession.SetDirty();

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
	
	internal static class FinishBuildingNowActionExtensions{
		public static FinishBuildingNowAction CompleteNow(this IHasUserExecutor user, BuildingModel model, PriceModel price, Features features = null){
			var action = new FinishBuildingNowAction(model, price);
			user.Execute(action);

			// Without S100 compatibility every lottery action runs here, whether or not the user
			// may manage the building.
			if( !VersionContext.IsCompatibleWith(VersionContext.S100) )
			{
				// 購入ガチャのフラグが立っている場合、GA記録と抽選を行う
				foreach( var x in Session.current.LotteryEventPanel() )
				{
					user.Execute(x);				
				}
			}

			return action;
		}
	}
}

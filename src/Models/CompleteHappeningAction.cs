/*
 * Completes the happening attached to a building. Prepare fails when the happening is not in the
 * session or is already locked; otherwise it locks both the building and the happening. Execute
 * emits the trouble-end event. Outside multiplayer, it also emits the reward event when support
 * staff is set and the session user owns the building. It then grants the rewards and completes
 * the happening inside one Modify scope tagged HAPPENING_COMPLETE.
 */
using UnityEngine;
using System.Linq;
using President.Models;
using President.Models.Defs;

namespace President.Models {
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Happening_complete)]
	[FriendSocialActionAttibute(false)]
	public class CompleteHappeningAction : BuildingAction {
		[SerializableField("userHappeningId")]
		protected int m_userHappeningId;

		public CompleteHappeningAction() {}
		public CompleteHappeningAction(BuildingModel building) : base(building) {
			// The id is captured here, so the building must already have a happening.
			m_userHappeningId = building.happening.userHappeningId;
		}

		public override bool PrepareImpl(UserModel user){
			var happening = currentSession.happenings.Where(x => x.userHappeningId == m_userHappeningId).FirstOrDefault();
			if ( happening == null || IsLocked(happening) ) {
				return false;
			}
			Lock(GetValue(user.buildings));
			Lock(happening);
			return true;
		}

		public override bool ExecuteImpl(UserModel user){
			BuildingModel building = GetValue(user.buildings);

			// A building without a happening counts as success, so running this again changes
			// nothing.
			if( building == null || !building.hasHappening )
			{
				return true;
			}
			
			var happening = building.happening;
			user.Emit(UserModel.EventType.TROUBLE_END, building);
			if( happening.supportStaff != null && !Session.current.isMulti )
			{
				if(currentSession.user.IsSameUser(building.user))
					user.Emit(UserModel.EventType.TROUBLE_REWARD, building.happening );	
			}

			using ( user.buildings.Modify(building, true, BuildingModel.EventType.HAPPENING_COMPLETE) ) {
				// The rewards are read from building.happening before CompleteHappening runs, both
				// within the same Modify scope.
				user.GetRewards( building.happening.rewards, false );
				building.CompleteHappening();
			}
			
			currentSession.SetDirty();

			return true;
		}
	}

	internal static class CompleteHappeningActionExtensions{
		public static CompleteHappeningAction CompleteHappening(this IHasUserExecutor user, BuildingModel model ){

			var action = new CompleteHappeningAction( model );
			return user.Execute(action);
		}
	}
}

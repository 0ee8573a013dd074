/*
 * Marks a building's happening as failed. The happening id and a newly generated ability hash are
 * captured at construction and serialized. Execute acts only while the session still lists that
 * id: it emits the trouble-end event, then calls FailedHappening with the action time and the hash
 * inside a Modify scope tagged HAPPENING_FAIL.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Happening_failed)]
	public class FailHappeningAction : BuildingAction {
		
		[SerializableField("userHappeningId")]
		private int m_happening;
		[SerializableField("abilityHash")]
		protected string m_abilityHash;

		public FailHappeningAction() {}
		public FailHappeningAction(BuildingModel building) : base(building) {
			m_happening = building.happening.userHappeningId;
			// Generated once here, so FailedHappening receives the serialized value.
			m_abilityHash = HashGenerator.defaultGenerator.Generate();
		}

		public override bool ExecuteImpl(UserModel user){
			if( currentSession.happenings.userIdHappenings.ContainsKey(m_happening) )
			{
				var building = GetValue(user.buildings);

				user.Emit(UserModel.EventType.TROUBLE_END, building);
				using ( user.buildings.Modify(building, true, BuildingModel.EventType.HAPPENING_FAIL) ) {
					building.FailedHappening(time, m_abilityHash);
				}
			}
			// The session is marked dirty even when the happening id is no longer listed.
			currentSession.SetDirty();
			return true;
		}
	}


	internal static class FailHappeningActionExtensions{
		public static FailHappeningAction FailHappening(this IHasUserExecutor user, BuildingModel building){
			var action = new FailHappeningAction( building );
			return user.Execute<FailHappeningAction>(action);
		}
	}	
}

/*
 * Removes a reserved happening from the session by its user happening id. Prepare finds the
 * reservation and locks it, failing when none exists. Execute removes it by id and marks the
 * session dirty. The extension builds the action from a reservation and runs it through the user's
 * executor.
 */
using System.Linq;
using UnityEngine;
using President.Models;

namespace President.Models {
	[PresidentAction(ActionType.Happening_cancel)]
	[MultiPlayAction(false)]
	public class CancelHappeningAction : PresidentAction {
		/// <summary>
		/// Only the id is serialized, so both Prepare and Execute look the reservation up again.
		/// </summary>
		[SerializableField("userHappeningId")]
		private int m_happening;

		public CancelHappeningAction() {}
		public CancelHappeningAction(HappeningReservedModel happening) {
			m_happening = happening.userHappeningId;
		}

		public override bool PrepareImpl (UserModel user)
		{
			var reservedHappening = currentSession.reservedHappenings.FirstOrDefault(x => x.userHappeningId == m_happening);
			if( reservedHappening != null )
			{
				Lock(reservedHappening);
				return true;
			}
			return false;
		}

		public override bool ExecuteImpl(UserModel user){

			// If the reservation has already gone, execution still succeeds and only marks the
			// session dirty.
			var reservedHappening = currentSession.reservedHappenings.FirstOrDefault(x => x.userHappeningId == m_happening);
			
			if( reservedHappening != null ){
				currentSession.reservedHappenings.Remove(reservedHappening);
			}

			currentSession.SetDirty();

			return true;
		}
	}

	internal static class CancelHappeningActionExtensions{
		public static CancelHappeningAction CancelHappening(this IHasUserExecutor user, HappeningReservedModel reserve){
			var action = new CancelHappeningAction( reserve );
			return user.Execute(action);
		}
	}
}

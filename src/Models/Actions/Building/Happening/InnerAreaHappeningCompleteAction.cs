/*
 * Copies a later happening time onto matching areas in the current session. An area matches when
 * it has the stored area's definition id and building hash, and a matching area's happenedAt only
 * ever moves forward.
 */
using President.Models;

namespace President.Models.Actions.Building.Happening
{
	[PresidentAction(ActionType.Happening_completeInnerArea)]
	public class InnerAreaHappeningCompleteAction : PresidentAction {
		[SerializableField("area")]
		protected AreaModel m_area;

		public InnerAreaHappeningCompleteAction() {}
		public InnerAreaHappeningCompleteAction(AreaModel area) {
			m_area = area;
		}
		
		public override bool PrepareImpl (UserModel user)
		{
			return true;
		}

		public override bool ExecuteImpl(UserModel user){
			// Example: if the stored area's happenedAt is 10:00, a matching area at 09:00 becomes
			// 10:00, and one at 11:00 stays as it is.
			foreach( var a in Session.current.areas){
				if( a.def.id == m_area.def.id &&
				   a.buildingHash.hash == m_area.buildingHash.hash &&
				   a.happenedAt < m_area.happenedAt)
				{
					a.happenedAt = m_area.happenedAt;
				}
			}

			return true;
		}
	}
}

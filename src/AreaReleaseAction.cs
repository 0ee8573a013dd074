/*
 * Releases a new area for a user. PrepareImpl locks the user and, when the user is manageable,
 * charges the area def's point cost. ExecuteImpl adds an AreaModel for the def to the session,
 * updates the user's extend limit and unlocks. FinishImpl refreshes the area arrow button. The
 * AreaRelease extension builds the action and runs it through user.Execute.
 */
using UnityEngine;
using President.Models.Defs;

namespace President
{
	namespace Models
	{
		[PresidentActionAttribute(ActionType.Area_release), MultiPlayAction(false)]
		public class AreaReleaseAction : PresidentAction
		{
			[SerializableField("point")]
			protected int m_point;

			[SerializableField("areaId")]
			protected Def<AreaDef>.Ref m_area;
			
			[SerializableField("buildingHash")]
			protected CollectionManager<BuildingModel>.Ref m_buildingHash;

			public AreaReleaseAction() {
			}
			public AreaReleaseAction(AreaDef def, BuildingModel building) {
				m_point = def.point;
				m_area = def.Reference;
				// The building is optional; without one, the building hash reference stays unset.
				if(building != null) {
					m_buildingHash = new CollectionManager<BuildingModel>.Ref(building);
				}
			}

			//------------------------------------------------
			// PresidentAction client implement
			//------------------------------------------------

			public override bool PrepareImpl(UserModel user)
			{
				Lock(user);
				if(IsManageable(user)) {
					// The point cost is passed as the third PriceModel argument.
					user.Pay(new PriceModel(0, 0, m_point));
				}

				return true;
			}

			public override bool ExecuteImpl(UserModel user)
			{
				var area = new AreaModel(m_area.Value, Session.current.self);
				Session.current.areas.Add(area);
				user.otherAreaBuilding.SetNewAreaExtendLimit(m_area.Value);
				// Releases the lock taken in PrepareImpl.
				Unlock(user);
				return true;
			}

			public override bool FinishImpl (UserModel context)
			{
				GameUI.Instance.AreaDirectionArrowButton.RefreshAreaArrowButton();
			
				return true;
			}
		}

		internal static class AreaReleaseActionExtensions
		{
			public static AreaReleaseAction AreaRelease(this UserModel user, AreaDef def, BuildingModel building = null) {
				var act = new AreaReleaseAction(def, building);
				return user.Execute(act);
			}
		}
	}
}

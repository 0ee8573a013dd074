/*
 * Finishes a building ability. The building is serialized as a collection reference, and the
 * ability is the single target, looked up in that building's abilities. Prepare fails if the
 * ability is already locked and otherwise locks it. Execute returns false when either the building
 * or the ability is missing; otherwise it calls EmitOther and FinishAbility on the user's
 * buildings, then marks the session dirty.
 */
using UnityEngine;
using President.Models;

namespace President.Models{
	[DontBuffer]
	[PresidentAction(ActionType.Ability_buildingComplete)]
	[MultiPlayAction(false)]
	public class FinishAbilityAction : SingleTargetAction<BuildingAbilityModel>{
		[SerializableField("building")]
		protected CollectionManager<BuildingModel>.Ref m_building;

		public FinishAbilityAction() {}
		public FinishAbilityAction(BuildingAbilityModel ability, BuildingModel building) : base(ability) {
			m_building = new CollectionManager<BuildingModel>.Ref(building);
		}

		public override bool PrepareImpl(UserModel context){
			var building = m_building.GetValue(context.buildings);
			// The building reference is used without a null check, so it must resolve before the
			// ability lookup.
			var ability = GetValue(building.abilities);

			if( IsLocked(ability) ){
				return false;
			}else{
				Lock(ability);
			}

			return base.PrepareImpl(context);
		}

		public override bool ExecuteImpl(UserModel context){
			var building = m_building.GetValue(context.buildings);
			if( building != null ){
				// EmitOther runs even when the ability lookup that follows fails.
				building.EmitOther();
				var ability = GetValue(building.abilities);
				if( ability != null ){
					context.buildings.FinishAbility(building, ability, context);
				}else{
					return false;
				}
			}else{
				return false;
			}

			currentSession.SetDirty();
			return true;
		}
	}
	
	internal static class FinishAbilityActionExtensions{

		public static FinishAbilityAction FinishAbility(this IHasUserExecutor user, BuildingModel building, BuildingAbilityModel ability){

			// The constructor takes the ability first, the reverse of this method's parameter
			// order.
			var action = new FinishAbilityAction(ability, building);
			return user.Execute(action);
		}

	}
}

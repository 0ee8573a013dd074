/*
 * Applies a friend's support damage to a building's happening. The happening id, the constant
 * damage per support and the count are captured at construction. Prepare and Execute both read the
 * building from the session's own user. Prepare fails if the building has no happening or the
 * happening is locked, and otherwise locks it. Execute deals the damage times the count. When the
 * acting user is the session user, it also adds the count as taps and requests a star effect at
 * the building's grid object for each reward returned.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;

namespace President.Models{
	[FriendSocialActionAttibute(false)]
	[PresidentAction(ActionType.Happening_friendSupport)]
	[NotSequencial()]
	public class FriendRescueHappeningAction : BasicAction<BuildingModel> {

		[SerializableField("userHappeningId")]
		protected int m_userHappeningId;
		[SerializableField("reduceValue")]
		protected int m_reduceValue;
		[SerializableField("reduceCount")]
		protected int m_reduceCount;

		public FriendRescueHappeningAction() {}
		public FriendRescueHappeningAction(BuildingModel building, int count) : base(building) {
			m_userHappeningId = building.happening.userHappeningId;
			// Execute works out the damage from the current constant, not from this field.
			m_reduceValue = ConstantsDef.Instance.friendSupportDamage;
			m_reduceCount = count;
		}
		
		public override bool PrepareImpl(UserModel user){
			
			var building = GetValue(currentSession.self.buildings);
			var happening = building.happening;
			
			if (happening == null || happening.IsLocked()){
				return false;
			}
			Lock(happening);
			return true;
		}
		
		public override bool ExecuteImpl(UserModel user){
			
			var building = GetValue(currentSession.self.buildings);
			// A happening that has already gone counts as success, with no change.
			if( building == null || !building.hasHappening )
			{
				return true;
			}
			
			// Example: a damage constant of 10 and a count of 3 deal 30.
			building.happening.Damage(ConstantsDef.Instance.friendSupportDamage * m_reduceCount);
			
			if (user.IsSameUser(currentSession.user)) {
				var happening = building.happening;
				
				var reward = happening.AddTapCountAndGetWewards(m_reduceCount);
				
				if (reward.Count > 0) {
					// Looks up the building's scene object so each reward star starts from its
					// transform.
					var _building = SingletonBehaviour<GridFacade>.Instance.Retrieve(building);
					foreach (var r in reward) {
						r.RequestStar(_building.transform, Vector3.zero);
					}
				}
			}
			
			currentSession.SetDirty();
			
			return true;
		}
	}
	
	internal static class FriendRescueHappeningActionExtensions{
		public static FriendRescueHappeningAction SupportHappening(this IHasUserExecutor user, BuildingModel model, int count){
			var action = new FriendRescueHappeningAction(model, count);
			return user.Execute(action);
		}
	}
}

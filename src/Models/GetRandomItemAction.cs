/*
 * Applies the serialized rewards list to the user immediately in ExecuteImpl, whether or not the
 * building is found. When the building is found, a SKILL_INVOKE callback later raises
 * GET_RANDOM_REWARD on it with the same list.
 */
using System;
using System.Collections.Generic;
using President.Models.Defs;
using President.Grid;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getRandomItems)]
	[MultiPlayAction(true)]
	public class GetRandomItemAction : BuildingAction {
		
		[SerializableField("rewards")]
		public List<Reward> rewards;
	

		
		public GetRandomItemAction():base()
		{
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			if (building != null) {
				var after = new Action (() => {
						building.Emit(BuildingModel.EventType.GET_RANDOM_REWARD, rewards);});
				user.Emit (UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext (building, null, after, null));
			}

			// rewards must be non-null by this point, or the loop throws.
			foreach (var reward in rewards) {
				reward.Apply (user);
			}

			return true;
		}
	}
}

/*
 * Runs a building skill that grants a game reward. Executing emits a SKILL_INVOKE event whose end
 * callback passes the building and reward to SkillInvokeSingleton.GetGameReward. Nothing is
 * granted until that callback is invoked.
 */
using UnityEngine;
using System;
using President.Grid;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_gameGetReward)]
	[MultiPlayAction(true)] // true or false | Single play or Multi play
	public class GetGameRewardActiveSkillAction : ActiveSkillAction
	{
		public GetGameRewardActiveSkillAction()
		{
		}

		public GetGameRewardActiveSkillAction(BuildingModel building, Reward reward) : base(building)
		{
			this.reward = reward;
		}

		public override bool PrepareImpl(UserModel user)
		{
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			// Resolved from the user's buildings when the action runs; the callback captures this
			// instance.
			BuildingModel building = this.GetValue(user.buildings);
			Action endCallback = delegate()
			{
				SkillInvokeSingleton.GetGameReward(building, reward);
			};
			SkillInvokeContext context = new SkillInvokeContext(building, null, endCallback, null);
			
			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
	}

	static class GetGameRewardActiveSkillActionExtensions
	{
		public static GetGameRewardActiveSkillAction GetGameRewardSkill(this IHasUserExecutor user, BuildingModel building, Reward reward)
		{
			// Returns whatever the executor's Execute gives back for this new action.
			return user.Execute<GetGameRewardActiveSkillAction>(new GetGameRewardActiveSkillAction(building, reward));
		}
	}
}

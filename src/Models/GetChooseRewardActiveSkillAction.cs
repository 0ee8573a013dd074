/*
 * Runs a building skill that grants a chosen reward. Executing the action only emits a
 * SKILL_INVOKE event carrying the building and an end callback. Applying the stored reward and
 * requesting a star at the building's grid object happen inside that callback. The extension
 * method builds the action and passes it to the user's executor.
 */
using UnityEngine;
using System;
using President.Grid;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_chooseGetReward)]
	[MultiPlayAction(true)] // true or false | Single play or Multi play
	public class GetChooseRewardActiveSkillAction : ActiveSkillAction
	{
		/// <summary>
		/// Serialized under the key "item"; the end callback reads it when it runs.
		/// </summary>
		[SerializableField("item")]
		protected Reward m_item;

		public GetChooseRewardActiveSkillAction()
		{
		}

		public GetChooseRewardActiveSkillAction(BuildingModel building, Reward item) : base(building)
		{
			this.m_item = item;
		}

		public override bool PrepareImpl(UserModel user)
		{
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			BuildingModel building = this.GetValue(user.buildings);
			Action endCallback = delegate()
			{
				// Applies to Session.current.user, not to the user argument of ExecuteImpl.
				m_item.Apply(Session.current.user);
				m_item.RequestStar(SingletonBehaviour<GridFacade>.Instance.Retrieve(building).transform, Vector3.zero);
			};
			SkillInvokeContext context = new SkillInvokeContext(building, null, endCallback, null);
			
			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
	}

	static class GetChooseRewardActiveSkillActionExtensions
	{
		/// <summary>
		/// The selected item will be received.
		/// </summary>
		public static GetChooseRewardActiveSkillAction GetChooseRewardSkill(this IHasUserExecutor user, BuildingModel building, Reward item)
		{
			return user.Execute<GetChooseRewardActiveSkillAction>(new GetChooseRewardActiveSkillAction(building, item));
		}
	}

}

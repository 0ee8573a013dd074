/*
 * Looks up the building and emits a skill-invoke context for it, with no targets or callbacks; no
 * model state changes here. The extension method constructs and executes the action in one call.
 */
using UnityEngine;
using UnityEngine.UI;

using President;
using President.Models.Skills;
using President.Grid;
using President.Models;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_expandItemStorage)]
	public class ExpandItemStorageAction : ActiveSkillAction
	{
		public ExpandItemStorageAction() { }

		/// <summary>
		/// Only the base building reference is stored; the class declares no fields of its own.
		/// </summary>
		public ExpandItemStorageAction(BuildingModel building)
			: base(building)
		{
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			// The session is not marked dirty here, so nothing new is queued for saving.
			user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building, null, null, null));
		
			return true;
		}
	}

	static class ExpandItemStorageActionExtensions
	{
		public static ExpandItemStorageAction ExpandItemStorage(this IHasUserExecutor user, BuildingModel building)
		{
			return UserActionExecutions.Execute(user, new ExpandItemStorageAction(building));
		}
	}
}

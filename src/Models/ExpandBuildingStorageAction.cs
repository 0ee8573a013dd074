/*
 * Emits a skill-invoke context for the given building, with no targets or callbacks, and changes
 * no state itself. The extension method constructs and executes the action in one call.
 */
using UnityEngine;
using UnityEngine.UI;

using President;
using President.Models.Skills;
using President.Grid;
using President.Models;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_expandBuildingStorage)]
	public class ExpandBuildingStorageAction : ActiveSkillAction
	{
		public ExpandBuildingStorageAction() { }

		/// <summary>
		/// Keeps only the base building reference; the class declares no serialized fields of its
		/// own.
		/// </summary>
		public ExpandBuildingStorageAction(global::President.Models.BuildingModel building)
			: base(building)
		{
		}

		public override bool ExecuteImpl(UserModel user)
		{
			// The building is resolved against the user's buildings and passed to the context as
			// found.
			var building = GetValue(user.buildings);

			user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building, null, null, null));
			return true;
		}
	}

	static class ExpandBuildingStorageActionExtensions
	{
		public static ExpandBuildingStorageAction ExpandBuildingStorage(this IHasUserExecutor user, global::President.Models.BuildingModel building)
		{
			return UserActionExecutions.Execute(user, new ExpandBuildingStorageAction(building));
		}
	}
}

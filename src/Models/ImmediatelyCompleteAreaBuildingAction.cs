/*
 * Instantly completes the rank-up of one target building as a two-target skill cast from another
 * building. When IsManageable holds, the completion and a camera move to the target are packed
 * into a SkillInvokeContext and handed to SKILL_INVOKE listeners instead of being run here.
 * Otherwise the rank-up completes at once, with no camera move.
 */
using System.Collections.Generic;
using President.Grid;
using System;
using President.Models.Skills;
using Message;
using UnityEngine;

namespace President.Models
{
	[PresidentActionAttribute(ActionType.BuildingSkill_immediatelyCompleteAreaBuilding)]
	[MultiPlayActionAttribute (true)]
	public class ImmediatelyCompleteAreaBuildingAction : DoubleTargetActiveSkillAction<BuildingModel>
	{
		public ImmediatelyCompleteAreaBuildingAction()
		{
		}

		public ImmediatelyCompleteAreaBuildingAction(BuildingModel building, BuildingModel target)
			: base(building, target)
		{
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetPrimaryValue(user.buildings);
			var target = GetSecondaryValue(user.buildings);

			// The lambda runs only when whoever receives the context invokes it; nothing in this
			// method calls it directly.
			Action buildingModelOperation = () =>
			{
				user.buildings.ImmediatelyRankUpComplete(user, target);
				SingletonBehaviour<GridCamera>.Instance.MoveToGrid (target.pos);
			};

			if (IsManageable(user))
			{				
				var skillInvokeContext = new SkillInvokeContext(building, new List<BuildingModel> { target }, buildingModelOperation);

				user.Emit(UserModel.EventType.SKILL_INVOKE, skillInvokeContext);
			}
			else
			{                                
				user.buildings.ImmediatelyRankUpComplete(user, target);
			}

			Session.current.SetDirty();
			return true;
		}
	}
    static class ImmediatelyCompleteAreaBuildingActionExtensions
    {
	    /// <summary>
	    /// Builds, executes and returns the action, so callers can inspect it afterward.
	    /// </summary>
	    public static ImmediatelyCompleteAreaBuildingAction ImmedeitelyRankUpAreaBuilding(this IHasUserExecutor user, BuildingModel building, BuildingModel target)
		{
			var ret = new ImmediatelyCompleteAreaBuildingAction (building, target);
			user.Execute(ret);
			return ret;
        }
    }
}

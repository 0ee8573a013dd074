/*
 * Instantly completes rank-ups for a list of buildings and wraps the completion in an input-locked
 * presentation guided by the camera. The SkillInvokeContext gets a start callback that locks
 * session actions, grid input and UI input. It also gets a finish callback that runs the batch
 * completion and then releases those locks. When IsManageable is false the context is built but
 * never emitted, and the completion runs directly with no locks and no camera move.
 */
using Message;
using President;
using President.Grid;
using President.Models.Skills;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models
{
	[PresidentActionAttribute(ActionType.BuildingSkill_immediatelyCompleteBuildings)]		
	[MultiPlayActionAttribute(true)]
    public class ImmediatelyCompleteBuildingsAction : ActiveSkillAction
    {
        [SerializableField("targetBuildingHashes", "")]
        protected List<CollectionManager<BuildingModel>.Ref> m_targetBuildingHashes = new List<CollectionManager<BuildingModel>.Ref> ();

        public ImmediatelyCompleteBuildingsAction()
        {
        }

        public ImmediatelyCompleteBuildingsAction(BuildingModel building, List<BuildingModel> targetBuildings)
            : base(building)
        {
            m_targetBuildingHashes = targetBuildings.Select(h => new CollectionManager<BuildingModel>.Ref(h)).ToList();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);

            var s = building.activeSkill as ImmediatelyCompleteBuildingsActiveSkill;

            var targets = m_targetBuildingHashes.Select(h => h.GetValue(user.buildings)).ToList();

            Action buildingOperation = () => user.buildings.ImmediatelyRankUpComplete(user, targets);

            // The locks pair up: each of the three locks taken in the start callback is released
            // in the finish callback, after the completion has run.
            SkillInvokeContext context = new SkillInvokeContext(building, targets, () =>
            {
                buildingOperation.SafeInvoke();
                SingletonBehaviour<GridInput>.Instance.locker.Unlock();
                GameUI.Instance.UnlockInput();
                Session.current.ActionUnlock();
            }, () =>
            {
                Session.current.ActionLock();
                SingletonBehaviour<GridInput>.Instance.locker.Lock();
                GameUI.Instance.LockInput();
            });

			// Choose picks one building from the resolved targets, and the camera move is aimed at
			// that building's position.
			var target = targets.Choose();

			// Both times are divided by 1000f, so a cameraTime of 1500 becomes 1.5.
			context.SetCameraMove(s.skillParam.cameraTime/1000f, target.pos, s.skillParam.removeTime/1000f);		

            if (IsManageable(user))
            {
                user.Emit(UserModel.EventType.SKILL_INVOKE, context);
            }
            else
            {
                buildingOperation.SafeInvoke();
            }

            Session.current.SetDirty();
            return true;
        }
    }

    static class ImmediatelyCompleteBuildingsActionExtensions
    {
        public static ImmediatelyCompleteBuildingsAction ImmedeitelyRankUpBuildings(this IHasUserExecutor user, BuildingModel building, List<BuildingModel> targetBuildings)
        {
           var ret = new ImmediatelyCompleteBuildingsAction(building, targetBuildings);
            user.Execute(ret);
            return ret; 
        }
    }
}

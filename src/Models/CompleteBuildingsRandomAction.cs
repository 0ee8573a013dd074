/*
 * Runs a building's active skill that finishes the construction or promotion of a stored list of
 * target buildings. The constructor stores references to the skill building and its targets, and
 * ExecuteImpl resolves them against the user's building collection when the action runs. The
 * per-target work is wrapped in a callback that InvokeWithContext either runs at once or hands to
 * a skill-invoke context. That context is given one callback that locks session actions, grid
 * input and UI, and another that unlocks them and then runs the work. SkillOperation completes
 * each target and marks the session dirty.
 */
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models.Skills;
using UnityEngine;

namespace President.Models
{
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.BuildingSkill_completeBuildingsRandom)]
    public class CompleteBuildingsRandomAction : ActiveSkillAction
    {
        /// <summary>
        /// Holds references rather than models, so targets are looked up again in user.buildings at
        /// execution time.
        /// </summary>
        [SerializableField("targetBuildings", "")]
        protected List<CollectionManager<BuildingModel>.Ref> m_targetBuildingHashes = new List<CollectionManager<BuildingModel>.Ref>();

        public CompleteBuildingsRandomAction() { }

        public CompleteBuildingsRandomAction(BuildingModel building, List<BuildingModel> targets) : base(building)
        {
            m_targetBuildingHashes = targets.Select(h => new CollectionManager<BuildingModel>.Ref(h)).ToList();
        }

        public override bool PrepareImpl(UserModel user)
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);
            // Entries that do not resolve to a building are skipped later, both when the work runs
            // and when the camera target is chosen.
            var targets = m_targetBuildingHashes.Select(h => h.GetValue(user.buildings)).ToList();
            var skill = building.activeSkill as CompleteBuildingRandom;

            // Fails without touching any building when the active skill is not a
            // CompleteBuildingRandom.
            if (skill == null)
            {
                return false;
            }

            // Deferred so that, on the context path, it runs only from the unlock callback, after
            // input has been released.
            var targetInvoke = new System.Action(() =>
            {
                foreach (var t in targets.Where(t => t != null))
                {
                    SkillOperation(user, t);
                }
            });

            InvokeWithContext(user, skill.skillParam.cameraTime, skill.skillParam.removeTime, building, targets, targetInvoke);

            return true;
        }

        protected void InvokeWithContext(UserModel user, int cameraTime, int removeTime, BuildingModel model,
            List<BuildingModel> targets, System.Action invoke)
        {
            var context = new SkillInvokeContext(model, targets,
                () =>
                {
                    Session.current.ActionUnlock();
                    President.Grid.GridInput.Instance.locker.Unlock();
                    GameUI.Instance.UnlockInput();
                    invoke();
                },
                () =>
                {
                    Session.current.ActionLock();
                    President.Grid.GridInput.Instance.locker.Lock();
                    GameUI.Instance.LockInput();
                }
            );
            // Delays are stored in milliseconds and the context takes seconds, so 1500 becomes
            // 1.5f. The camera moves to the first target that still resolves, else to the skill building.
            var cameraTarget = targets.FirstOrDefault(t => t != null) ?? model;
            context.SetCameraMove(cameraTime / 1000.0f, cameraTarget.pos, removeTime / 1000.0f);

            // Manageable users get the camera sequence through the event, while other users have
            // the work run directly with no locking.
            if (IsManageable(user))
            {
                user.Emit(UserModel.EventType.SKILL_INVOKE, context);
            }
            else
            {
                invoke();
            }
        }

        protected void SkillOperation(UserModel user, BuildingModel targetBuilding)
        {
            // A level-up promotion is completed inside a Modify scope and reports no materials to
            // the trackers. Any other promotion gets its consumed materials back from the
            // collection and also notifies missions.
            if (targetBuilding.isPromoting)
            {
                if (targetBuilding.promotion is LevelUpPromotionModel)
                {
                    using (user.buildings.Modify(targetBuilding))
                        targetBuilding.PromotionComplete(user);
                    
                    ManipulateDeck(() => currentSession.trackers.ForEach(_ => _.Promote(targetBuilding, Enumerable.Empty<BuildingModel>())));
                }
                else
                {
                    var materials = user.buildings.PromotionComplete(user, targetBuilding);

                    if (user.missions != null) user.missions.PromoteBuilding(targetBuilding.def);
                    ManipulateDeck(() => currentSession.trackers.ForEach(_ => _.Promote(targetBuilding, materials)));
                }

                if (user.session.events != null) user.session.events.PromoteBuilding(targetBuilding.buildingParam);
            }
            else
            {
                // Missions are notified before the building completes, and session events are
                // notified after it.
                if (user.missions != null) user.missions.CompleteBuilding(targetBuilding.def);

                user.buildings.Complete(user, targetBuilding);

                if (user.session.events != null) user.session.events.CompleteBuilding(targetBuilding.def);
            }

            // Runs once per target, so several targets mark the session dirty several times.
            currentSession.SetDirty();

            // Because this runs inside the target loop, pending lottery event panel entries are
            // executed once per completed target.
            if (VersionContext.IsCompatibleWith(VersionContext.S100) && IsManageable(user))
            {
                foreach (var e in Session.current.LotteryEventPanel().NotNull())
                {
                    UserActionExecutions.Execute(user, e);
                }
            }
        }
    }
}

/*
 * Runs the skill that instantly finishes a building, either the skill's own building or another
 * target. It also lets a finished building complete a pending promotion. ExecuteImpl works out the
 * target and wraps SkillOperation in a SkillInvokeContext. A controllable user sees a camera move
 * and locked input before the operation runs. For other users the operation runs at once.
 * SkillOperation updates buildings, missions, trackers and session events, then marks the session
 * dirty. The two item subclasses reuse InvokeWithContext and SkillOperation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.BuildingSkill_completeBuildingRandom)]
    public class CompleteBuildingRandomAction : DoubleTargetActiveSkillAction<BuildingModel>
    {
        public CompleteBuildingRandomAction()
        {
        }

        /// <summary>
        /// When the target is the casting building itself, null is passed as the secondary target.
        /// ExecuteImpl then sees an invalid secondary target and falls back to the primary
        /// building.
        /// </summary>
        public CompleteBuildingRandomAction(BuildingModel building, BuildingModel targetModel)
            : base(building, building == targetModel ? null : targetModel)
        {
        }

        public override bool PrepareImpl(UserModel user)
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            // The building is resolved from the user's own collection, so a target must be one of
            // that user's buildings.
            var building = GetPrimaryValue(user.buildings);
            BuildingModel m_targetBuilding = null;
            if (secondaryTarget.isValid) {
                m_targetBuilding = GetSecondaryValue(user.buildings);
            } else {
                m_targetBuilding = building;
            }
            var skill = building.activeSkill as President.Models.Skills.CompleteBuildingRandom;
            Action invoke = () => SkillOperation(user, m_targetBuilding);
            InvokeWithContext(user, skill.skillParam.cameraTime, skill.skillParam.removeTime, building, m_targetBuilding, invoke);
            return true;
        }

        /// <summary>
        /// Both callbacks are handed to the context. The first releases the session action lock,
        /// the grid input lock and the UI input lock before running the skill. The second takes
        /// those same three locks.
        /// </summary>
        protected void InvokeWithContext(UserModel user, int cameraTime, int removeTime, BuildingModel model, BuildingModel target, Action invoke)
        {
            var targets = new List<BuildingModel>();
            targets.Add(target);
            var context = new President.Grid.SkillInvokeContext(model, targets,
                                                                () => {
                Session.current.ActionUnlock();
                SingletonBehaviour<President.Grid.GridInput>.Instance.locker.Unlock();
                GameUI.Instance.UnlockInput();
                invoke();
            }, () => {
                Session.current.ActionLock();
                SingletonBehaviour<President.Grid.GridInput>.Instance.locker.Lock();
                GameUI.Instance.LockInput();
            });

            // Skill parameters are in milliseconds and the camera takes seconds: cameraTime 1500
            // becomes 1.5f. The camera is aimed at the target, not the caster.
            context.SetCameraMove(cameraTime / 1000.0f, target.pos, removeTime / 1000.0f);
            // A controllable user gets the event and the context drives the operation. Otherwise
            // the operation runs synchronously with no camera or locking.
            if (IsManageable(user)) {
                user.Emit(UserModel.EventType.SKILL_INVOKE, context);
            } else {
                invoke();
            }
        }

        protected void SkillOperation(UserModel user, BuildingModel targetBuilding)
        {
            if (targetBuilding.isPromoting) {
                // A level-up promotion is completed inside a Modify scope that raises no building
                // event. Trackers are told it consumed no material buildings.
                if (targetBuilding.promotion is LevelUpPromotionModel) {
                    using (user.buildings.Modify(targetBuilding, true, BuildingModel.EventType.NONE)) {
                        targetBuilding.PromotionComplete(user, 0);
                    }
                    ManipulateDeck(() =>
                    {
                        foreach (var tracker in currentSession.trackers) {
                            tracker.Promote(targetBuilding, Enumerable.Empty<BuildingModel>());
                        }
                    });
                } else {
                    // Other promotions return the material buildings they consumed, and those are
                    // passed on to every tracker.
                    var materials = user.buildings.PromotionComplete(user, targetBuilding);
                    if (user.missions != null) {
                        user.missions.PromoteBuilding(targetBuilding.def);
                    }
                    ManipulateDeck(() =>
                    {
                        foreach (var tracker in currentSession.trackers) {
                            tracker.Promote(targetBuilding, materials);
                        }
                    });
                }
                if (user.session.events != null) {
                    user.session.events.PromoteBuilding(targetBuilding.buildingParam);
                }
            } else {
                // Missions are notified before Complete runs. Session events are notified after
                // it.
                if (user.missions != null) {
                    user.missions.CompleteBuilding(targetBuilding.def);
                }
                user.buildings.Complete(user, targetBuilding);
                if (user.session.events != null) {
                    user.session.events.CompleteBuilding(targetBuilding.def);
                }
            }
            currentSession.SetDirty();

            // Only on S100-compatible versions and for a controllable user, each action from the
            // lottery event panel is run through the user.
            if (VersionContext.IsCompatibleWith(VersionContext.S100) && IsManageable(user)) {
                foreach (var act in Session.current.LotteryEventPanel().NotNull()) {
                    user.Execute(act);
                }
            }
        }
    }

    static class CompleteBuildingRandomActionExtensions
    {
        /// <summary>
        /// Each helper builds the action, executes it on the user and returns the action object it
        /// built.
        /// </summary>
        public static CompleteBuildingsRandomAction GetCompleteBuildingRandomsActiveSkill(this IHasUserExecutor user, BuildingModel building, List<BuildingModel> targets)
        {
            var action = new CompleteBuildingsRandomAction(building, targets);
            user.Execute(action);
            return action;
        }

        public static CompleteBuildingRandomAction GetCompleteBuildingRandomActiveSkill(this IHasUserExecutor user, BuildingModel building, BuildingModel targetBuilding)
        {
            var action = new CompleteBuildingRandomAction(building, targetBuilding);
            user.Execute(action);
            return action;
        }

        public static CompleteBuildingRandomWithItemAction GetCompleteBuildingRandomWithItemActiveSkill(this IHasUserExecutor user, BuildingModel building, BuildingModel targetBuilding, PriceModel price)
        {
            var action = new CompleteBuildingRandomWithItemAction(building, targetBuilding, price);
            user.Execute(action);
            return action;
        }

        public static CompleteBuildingRandomWithItemWithGoldAction GetCompleteBuildingRandomWithItemWithGoldActiveSkill(this IHasUserExecutor user, BuildingModel building, BuildingModel targetBuilding, PriceModel price)
        {
            var action = new CompleteBuildingRandomWithItemWithGoldAction(building, targetBuilding, price);
            user.Execute(action);
            return action;
        }
    }


}

/*
 * Starts a happening on each listed target building as one skill action. Each Data entry carries a
 * target reference, the target's version when the entry was made, the happening parameters and an
 * id. The constructor bumps every target's version, ExecuteImpl starts the happenings and emits
 * one SKILL_INVOKE, and FinishImpl restores the versions on failure or bumps them again for a
 * remote action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.Networking;
using President.Models.Skills;
using President.Grid;

namespace President.Models
{
    /// <summary>
    /// 【スキル】ハプニング発生 (マルチプレイ版)
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_takeHappening, "ハプニングを発生させる")]
    [MultiPlayAction(false)]
    public class TakeHappeningAction : ActiveSkillAction
    {
        /// <summary>
        /// One serializable record per building that receives a happening.
        /// </summary>
        public class Data
        {
            [SerializableField("targetBuildingVersion")]
            public XorInt version;
            
            [SerializableField("happeningParamId", "ハプニングパラメータ")]
            public Def<HappeningParamDef>.Ref happeningParam;        

            [SerializableField("userHappeningId", "ハプニングのID")]
            public int userHappeningId;

            [SerializableField("targetBuildingHash", "ハプニングを受ける建物")]
            public CollectionManager<BuildingModel>.Ref targetBuilding;

            [SerializableField("attackValue", "初期ダメージ")]
            public int attackValue;
            
            /// <summary>
            /// userHappeningId and attackValue are left at 0 here for the caller to set.
            /// </summary>
            public Data(BuildingModel building, HappeningParamDef happening)
            {
                // This is read before the action's constructor calls UpdateVersion, so it holds
                // the version from before the bump.
                this.version = building.version;
                this.happeningParam = happening.Reference;
                this.targetBuilding = new CollectionManager<BuildingModel>.Ref(building);
            }
            
            public Data()
            {
            }
        }

        #region Serializable Members
        
        [OverwriteField]
        [SerializableField("targets", "ターゲット")]
        protected List<Data> m_targets;

        #endregion
        
        public TakeHappeningAction() : base() { }
        public TakeHappeningAction(BuildingModel building, IEnumerable<Data> targets, Session session) : base(building)
        {
            // ToList copies the sequence, so the targets are enumerated once and later changes to
            // the source do not reach the action.
            this.m_targets = targets.ToList();
            // Each target's version is advanced as soon as the action is built, ahead of
            // execution.
            this.m_targets.ForEach(x => x.targetBuilding.GetValue(session.buildings).UpdateVersion());
        }
        
        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);
            foreach (var data in m_targets)
            {
                var affectedBuilding = data.targetBuilding.GetValue(user.buildings);
                using (user.buildings.Modify(affectedBuilding, true, BuildingModel.EventType.HAPPENING_START))
                {
                    // Each happening starts at the current TimeProvider time with a zero count, no
                    // rewards and an empty friend reward.
                    var happ = new BuildingHappeningModel(
                            data.happeningParam.Value,
                            TimeProvider.time,
                            data.userHappeningId,
                            affectedBuilding.hash,
                            0/*cantPlayCount*/,
                            new List<Reward>(),
                            new HappeningModel.FriendReward()
                        );
                    
                    affectedBuilding.StartHappening(happ);
                }
            }
            // Emitted once after all targets, carrying only the source building, even when the
            // list is empty.
            user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building, null, null, null));
            return true;
        }

        public override bool FinishImpl(UserModel context)
        {
            // On failure the constructor's version bump is undone; a successful local action keeps
            // that bump, while a remote one advances the versions here instead.
            if (this.failed)
            {
                m_targets.ForEach(x => x.targetBuilding.GetValue(context.buildings).RestoreVersion());
            }
            else if (isRemoteAction)
            {
                m_targets.ForEach(x => x.targetBuilding.GetValue(context.buildings).UpdateVersion());
            }
            return true;
        }
    }

    internal static class TakeHappeningActionExtensions
    {
        public static TakeHappeningAction TakeHappening(this IHasUserExecutor user, BuildingModel srcBuilding, IEnumerable<TakeHappeningAction.Data> targets, Session session)
        {
            return user.Execute(new TakeHappeningAction(srcBuilding, targets, session));
        }
    }
}

/*
 * Shortens the construction or promotion time of buildings when a building's time-boost skill
 * fires. The constructor does all of the work up front: it reads the skill's time, picks the
 * unfinished construction and promotion targets, and records for each one the new start time it
 * should get. ExecuteImpl only looks those references up again, writes the stored times through
 * BoostBuildingTime and BoostPromotionTime, and emits SKILL_INVOKE with every building it touched.
 * Because absolute times are stored instead of a duration, running the action again sets the same
 * values.
 */
namespace President.Models
    {
        using System;
        using System.Collections;
        using System.Collections.Generic;
        using UnityEngine;

        using MessagePack;

        using Grid;

    using System.Linq;
    using President.Models.Skills;

    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_BoostBuildingCompleteTime)]
    public class BoostBuildingCompleteTimeAction : ActiveSkillAction
    {
        /// <summary>
        /// EFFECT_AREA keeps only buildings that collide with the booster's effect area. ALL_AREA
        /// has no case in the filters below, so no area filter is applied.
        /// </summary>
        public enum TargetType
        {
            /// <summary>
            /// 効果範囲内のみ対象とする
            /// </summary>
            EFFECT_AREA,

            /// <summary>
            /// 全体を対象とする
            /// </summary>
            ALL_AREA,
        }

        /// <summary>
        /// Pairs a building reference with the start time it will be given, as computed when the
        /// action was built.
        /// </summary>
        public class SetBuildingData
        {
            [SerializableField("buildingHash")]
            protected CollectionManager<BuildingModel>.Ref m_buildingHash;

            [SerializableField("setTime", "時短後の時間")]
            protected DateTime m_setTime;

            public SetBuildingData()
            {
            }

            public SetBuildingData(CollectionManager<BuildingModel>.Ref bHash, DateTime sTime)
            {
                m_buildingHash = bHash;
                m_setTime = sTime;
            }

            public CollectionManager<BuildingModel>.Ref buildingRef
            {
                get { return m_buildingHash; }
            }

            public DateTime setTime
            {
                get { return m_setTime; }
            }
        }

        /// <summary>
        /// Filled in the constructor and read only by ExecuteImpl. If the skill type is not
        /// recognised, both lists stay empty.
        /// </summary>
        [SerializableField("completeBuildings", "建設中の対象建物。buildingStartedAtを短縮する")]
        protected List<SetBuildingData> m_completeBuildingHashes;

        [SerializableField("promotionBuildings", "Promotion中の対象建物。promotionのstartedAtを短縮する")]
        protected List<SetBuildingData> m_promotionBuildingHashes;

        public BoostBuildingCompleteTimeAction() : base()
        {
            m_completeBuildingHashes = new List<SetBuildingData>();
            m_promotionBuildingHashes = new List<SetBuildingData>();
        }

        /// <summary>
        /// If the skill is neither of the two fixed-time skill types, the constructor returns with
        /// empty lists. The action then emits an event that targets nothing.
        /// </summary>
        public BoostBuildingCompleteTimeAction(BuildingModel building, TargetType type) : base(building)
        {
            m_completeBuildingHashes = new List<SetBuildingData>();
            m_promotionBuildingHashes = new List<SetBuildingData>();

            var user = this.currentSession.user;
            TimeSpan stime;

            if (building.activeSkill is BoostBuildingCompleteTimeSKill)
            {
                stime = (building.activeSkill as BoostBuildingCompleteTimeSKill).skillParam.time;
            }
            else if (building.activeSkill is BoostAllBuildingCompleteTimeSKill)
            {
                stime = (building.activeSkill as BoostAllBuildingCompleteTimeSKill).skillParam.time;
            }
            else
            {
                return;
            }

            // Moves each start time earlier by the skill's time. For example, a start of 10:00
            // with a 30-minute skill is stored as 9:30.
            m_completeBuildingHashes = GetCompleteBuildings(user, building, type).Select(x => new SetBuildingData(new CollectionManager<BuildingModel>.Ref(x), x.buildStartedAt.Subtract(stime))).ToList();
            m_promotionBuildingHashes = GetPromotionBuildings(user, building, type).Select(x => new SetBuildingData(new CollectionManager<BuildingModel>.Ref(x), x.promotion.startedAt.Subtract(stime))).ToList();
        }

        public static IEnumerable<BuildingModel> GetCompleteBuildings(UserModel user, BuildingModel model, TargetType type)
        {
            IEnumerable<BuildingModel> buildings = user.buildings.incompleteBuildings.GetAll();

            switch (type)
            {
                case TargetType.EFFECT_AREA:
                    // The effect area is fetched again for each candidate, inside the lambda.
                    buildings = buildings.Where(x => model.GetEffectArea().IsCollided(x.GetArea()));
                    break;
            }

            // Drops buildings that are already complete or already completable, because moving
            // their start time would have no use.
            return buildings.Where(x => !x.completed && !x.isCompletable);
        }

        public static IEnumerable<BuildingModel> GetPromotionBuildings(UserModel user, BuildingModel model, TargetType type)
        {
            // Unlike construction, promotion targets come from every user building, filtered by
            // isPromoting and !isPromotionCompletable.
            IEnumerable<BuildingModel> buildings = user.buildings.Where(x => x.isPromoting && !x.isPromotionCompletable);

            switch (type)
            {
                case TargetType.EFFECT_AREA:
                    buildings = buildings.Where(x => model.GetEffectArea().IsCollided(x.GetArea()));
                    break;
            }

            // Each promoting building is its own target. Distinct makes each one
            // boosted once.
            return buildings.Distinct();
        }

        /// <summary>
        /// A reference that no longer resolves is skipped. A building that is both under
        /// construction and promoting appears twice in targetBuildings.
        /// </summary>
        public override bool ExecuteImpl(UserModel user)
        {
            BuildingModel building = GetValue(user.buildings);
            List<BuildingModel> targetBuildings = new List<BuildingModel>();

            foreach (var setBuilding in m_completeBuildingHashes)
            {
                BuildingModel model = setBuilding.buildingRef.GetValue(user.buildings);

                if (model != null)
                {
                    targetBuildings.Add(model);
                    user.buildings.BoostBuildingTime(model, setBuilding.setTime);
                }
            }

            foreach (var setBuilding in m_promotionBuildingHashes)
            {
                BuildingModel model = setBuilding.buildingRef.GetValue(user.buildings);

                if (model != null)
                {
                    targetBuildings.Add(model);
                    user.buildings.BoostPromotionTime(model, setBuilding.setTime);
                }
            }

            // This event has no callbacks, so the times above are already applied before listeners
            // run.
            user.Emit(UserModel.EventType.SKILL_INVOKE,
                new SkillInvokeContext(building, targetBuildings));

            user.SetDirty();

            return true;
        }
    }
}

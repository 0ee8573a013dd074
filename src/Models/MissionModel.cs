/*
 * Tracks one player's run through a mission definition: when it started, finished and expired,
 * per-condition progress counters and delivered items. Callers start it with Start, feed progress
 * through ProgressCondition or GetProgress, and ask IsReadyForFinish before calling Finish and
 * then Collect. Readiness checks use the owning Missions collection through parent, so parent must
 * be set before the condition checks run. Timestamps double as flags: a valid timestamp means the
 * step happened, and DateTime.MinValue means it did not. Time-dependent answers such as expired
 * and remainingTime are computed from TimeProvider.time on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Message;
using President.Models;
using President.Models.Defs; 

namespace President.Models
{
    public class MissionModel : ModelBase
    {
        /// <summary>
        /// Hides ModelBase.logger with a mission-specific log channel.
        /// </summary>
        private new static Logger logger = new Logger("ingame.mission");

        /// <summary>
        /// Serialized as just the definition id; def resolves it on every access.
        /// </summary>
        [SerializableField("missionId")]
        protected Def<MissionDef>.Ref m_def;
        public virtual MissionDef def { get { return m_def.Value; } }
        public int defId { get { return m_def.id; } }

        public bool finished { get; set; }

        [SerializableField("startedAt")]
        [Optional]
        protected DateTime m_startedAt;
        public DateTime startedAt { get { return m_startedAt; } }

        /// <summary>
        /// Setting true stamps the current TimeProvider.time and setting false writes
        /// DateTime.MinValue, so the start time and the started flag are one field.
        /// </summary>
        private bool m_started { get { return m_startedAt.IsValid(); } set { m_startedAt = value ? TimeProvider.time : DateTime.MinValue;} }
        public bool started { get { return m_started; } }

        [Optional]
        [SerializableField("completedAt")]
        protected DateTime m_completedAt;
        public DateTime completedAt { get { return m_completedAt; } }
        /// <summary>
        /// Same timestamp-as-flag scheme as m_started, applied to completion.
        /// </summary>
        private bool m_completed { get { return m_completedAt.IsValid(); } set { m_completedAt = value ? TimeProvider.time : DateTime.MinValue; }}
        public bool completed { get { return m_completed; } }

        [SerializableField("expire")]
        [Optional]
        protected DateTime m_expireAt = DateTime.MinValue;
        public DateTime expireAt { get { return m_expireAt; } }

        private bool m_collected { get { return m_completed; } set { m_collectedAt = value ? TimeProvider.time : DateTime.MinValue; } }
        /// <summary>
        /// Not serialized; it is written only through the m_collected setter.
        /// </summary>
        private DateTime m_collectedAt;

        /// <summary>
        /// One progress entry per condition id; GetProgress adds entries lazily, so the list can be
        /// shorter than the definition's condition list.
        /// </summary>
        [SerializableField("progresses")]
        protected List<MissionConditionProgressModel> m_progresses = new List<MissionConditionProgressModel>();
        public List<MissionConditionProgressModel> progresses
        {
            get { return m_progresses; }
        }

        /// <summary>
        /// Stored under the key "applyItems"; each entry records one delivered item id.
        /// </summary>
        [SerializableField("applyItems")]
        [Optional]
        protected List<IdModel> m_deliveries = new List<IdModel>();
        public List<IdModel> deliveries { get { return m_deliveries; } }

        public Missions parent { get; set; }

        /// <summary>
        /// Rebuilds the list from the definition's complete conditions, creating each entry against
        /// Session.current and then resetting it, so old counters are discarded rather than zeroed
        /// in place.
        /// </summary>
        private void ResetProgress()
        {
            m_progresses = def.completeConditions.Select(x => x.CreateProgress(Session.current)).ToList();
            foreach (var progress in m_progresses)
            {
                progress.Reset();
            }
        }

        private void ResetDelivery()
        {
            m_deliveries = new List<IdModel>();
        }

        private void DeliveryItem(int id)
        {
            IdModel model = new IdModel(id);
            deliveries.Add(model);
        }


        /// <summary>
        /// Replaces the list reference wholesale; later GetProgress calls add to the list passed
        /// in.
        /// </summary>
        public void UpdateProgress(List<MissionConditionProgressModel> condition)
        {
            m_progresses = condition;
        }

        public enum Status
        {
            IN_PROGRESS = 0, // 進行中
            FINISHED = 1,   // クリア済み、クリア条件満たす時もこれ
            COMPLETED = 2,  // 報酬受け取り済み
            /// <summary>
            /// Has no explicit value, so it follows COMPLETED and equals 3; state never produces
            /// it, and GetStatusText throws on it.
            /// </summary>
            NOT_STARTED, // まだ開始してない(Startは通らず)
        }

        /// <summary>
        /// Both isAccepted and isInProgress simply mirror the started timestamp.
        /// </summary>
        public bool isAccepted { get { return m_started; } }

        public bool isInProgress { get { return m_started; } }

        // 現在の状態
        public Status state {
            // Completion is read from the completion timestamp; anything not complete reports
            // IN_PROGRESS, whether or not the mission was started.
            get {
                if(m_completed && m_collected)  {
                    return Status.COMPLETED;
                }
                return m_completed ? Status.FINISHED : Status.IN_PROGRESS;
            }
        }

        /// <summary>
        /// The start stamp comes from TimeProvider.time, but the expiry is measured from the time
        /// argument: a timeLimit of 3600 with time 10:00 gives an expiry of 11:00.
        /// </summary>
        public void Start(UserModel user, DateTime time) 
        {
            m_started = true;
            m_expireAt = time + TimeSpan.FromSeconds(def.timeLimit);
        }

        //　キャンセル
        public void Cancel()
        {
            // 進捗クリア
            ResetProgress();
        }

        public void Finish()
        {
            m_completed = true;
        }

        public void Collect()
        {
            m_collected = true;
        }

        /// <summary>
        /// Id 0 returns the shared NullProgress without storing it. Otherwise the first entry with
        /// a matching id wins, and a missing one is created from Session.current and appended, so
        /// repeated calls return the same object.
        /// </summary>
        public MissionConditionProgressModel GetProgress(Condition cond)
        {
            if (cond.id == 0)
            {
                return MissionConditionProgressModel.NullProgress;
            }
            var progress = m_progresses.FirstOrDefault(x => x.id == cond.id);
            if (progress != null)
            {
                return progress;
            }
            progress = cond.CreateProgress(Session.current);
            m_progresses.Add(progress);
            return progress;

        }

        public bool isReadyForAccept{
            get{
                // Gives false while the mission is detached from a Missions collection; otherwise
                // it checks against the owner's user.
                return parent == null ? false : IsReadyForAccept(parent.user);
            }
        }

        public bool isReadyForFinish{
            get{
                return parent == null ? false : IsReadyForFinish(parent.user);
            }
        }

        public bool IsValidCondition(TargetUserCondtion cond){
            // Checks against parent.user rather than any user argument, so parent must be non-null
            // here.
            return cond.IsValid(parent.user, GetProgress(cond));
        }

        /// <summary>
        /// The checks run in order and the first match decides: no user or missions gives false, a
        /// locked user gives false, and an already cleared mission gives true even when it was
        /// never accepted.
        /// </summary>
        public bool IsReadyForFinish(UserModel user){
            if(user == null || user.missions == null){
                return false;
            }
            if(user.IsLocked()){
                return false;
            }
            // クリアは受託してなくてもクリアできる。
            if(user.missions.IsCleared(this)){
                return true;
            }
            // An unstarted mission may still finish if it is currently acceptable.
            if(!started && !IsReadyForAccept(user) ){
                return false;
            }
            // An empty condition list passes; otherwise every condition must be valid.
            if (def.completeConditions.Any()
             && !def.completeConditions.All(x => IsValidCondition(x))) {
                return false;
            }
            // 納品
            if(def.items.Any() && def.items.Count > deliveries.Count)
            {
                return false;
            }
            return true;
        }

        public bool IsReadyForAccept(UserModel user){
            // Every start condition must hold; an empty list passes.
            if (def.startConditions.Any() && !def.startConditions.All(IsValidCondition)) {
                return false;
            }
            // 施設クエストで、購入出来る施設が存在して、発注可能な状態にある施設が無い場合はひょうじされない。
            if (def.IsIncrementable && IsSoldOutBuilding(user)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 購入可能な施設を全部建てている。
        /// </summary>
        public bool IsSoldOutBuilding(UserModel user)
        {
            // Only the first complete-building condition that also casts to BuildingCondition
            // decides the result. A definition with none of them gives false.
            foreach (var cond in def.completeConditions.Where(x => IsCheckableBuildingCondition(x)))
            {
                var cost = cond as BuildingCondition;
                if (cost != null)
                {
                    var buildingCount = user.buildings.uncompletedBuildingsCounter.Count(cost.building);
                    // With buyableCount 2 and a counter of 0 this gives false (not sold out); a
                    // counter of 1 or more gives true.
                    if (cost.building.buyableCount > 0 && buildingCount == 0)
                    {
                        return false; // 未設置達成の施設が一件でもあればクエストでチェック
                    }
                    return true;
                }
            }
            return false;
        }
        private bool IsCheckableBuildingCondition(TargetUserCondtion c)
        {
            if (c is CompleteBuildingCondition)
            {
                return true;
            }
            return false;
        }
        public BuildingModel GetTargetBuilding(UserModel user)
        {
            BuildingModel bModel = null;
            // Takes only the first placement condition. If it yields nothing, or its building is
            // about to be promoted, the first building from GetHead is used instead.
            var placeCondition = def.completeConditions.OfType<IPlacementCondition>().FirstOrDefault();
            if (placeCondition != null)
            {
                bModel = placeCondition.GetTarget(user);
            }
            if (bModel == null || bModel.toBePromoted)
            {
                return user.buildings.GetHead().FirstOrDefault();
            }
            return bModel;
        }


        /// <summary>
        /// Every complete condition of type T that accepts param is advanced by addParam, so one
        /// event can count toward several conditions. The return value tells whether any of them
        /// matched.
        /// </summary>
        public bool ProgressCondition<T>(object param, int addParam) where T : Condition
        {
            bool used = false;
            foreach (var model in def.completeConditions)
            {
                if (model is T && model.CanProgress(param))
                {
                    var progress = GetProgress(model);
                    progress.Counting(addParam);
                    used = true;
                }
            }
            return used;
        }

        public bool HasCondition<T>() where T : TargetUserCondtion
        {
            // Looks only at complete conditions, not at start conditions.
            return def.completeConditions.OfType<T>().Any();
        }

        public string GetStatusText()
        {
            switch(state)
            {
                case Status.IN_PROGRESS: return Common_msg.MISSION_IN_PROGRESS.GetString();
                case Status.FINISHED: return Common_msg.MISSION_FINISHED.GetString();
                // COMPLETED and FINISHED show the same message.
                case Status.COMPLETED: return Common_msg.MISSION_FINISHED.GetString();
                // Reached for NOT_STARTED, which has no status text.
                default: throw new InvalidOperationException(string.Empty);
            }
        }

        public bool IsDeliveriedItem(DeliveryItemModel deliveryModel)
        {
            // A delivery counts if any recorded id equals the item's id; duplicate ids are not
            // told apart.
            return deliveries.Any(x => x.id == deliveryModel.item.id);
        }

        public bool hasDeadLine { get { return def.timeLimit > 0; } }

        /// <summary>
        /// True only when a time limit exists, an expiry has been recorded and that moment has
        /// passed.
        /// </summary>
        public bool expired { get { return hasDeadLine && m_expireAt > DateTime.MinValue && m_expireAt <= TimeProvider.time; } }

        public TimeSpan remainingTime
        {
            get
            {
                if (expired) return TimeSpan.Zero;
                // If no expiry was ever recorded, MaxValue stands for "no end". Otherwise, with an
                // expiry of 11:00 and a current time of 10:15, the result is 45 minutes.
                if (m_expireAt <= System.DateTime.MinValue) return System.TimeSpan.MaxValue;
                return m_expireAt - TimeProvider.time;
            }
        }

    }
}

/*
 * Models happenings on the map. HappeningModel holds the serialized param, seed, attack value and
 * rewards, and derives hp, color and growth timing from TimeProvider.time instead of storing them.
 * Mutable hp, growth time and support data live in a HappeningStatus, which subclasses selected by
 * HappeningTargetType supply. A rescue Update resets the timing base and damages the status;
 * GetGrowAt schedules the next range step and Grow applies it. HappeningReservedModel is a
 * separate serialized record of a happening that has not started yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using President.Models.Defs;
using Color = UnityEngine.Color;
using President.Models.Skills;

namespace President.Models
{
    /// <summary>
    /// Instances sort by def id, then by building hash. The happeningStatus property is virtual so
    /// that subclasses can back it with their own serialized field.
    /// </summary>
    [SuperClass(typeof(HappeningTargetType), "happeningType", SuperClassAttribute.Type.STRING)]
    public abstract class HappeningModel : ILockable, IDeserializationHandler, IHasHash, IComparable<HappeningModel>
    {
        
        [SerializableField("happeningParamId", "ハプニング")]
        protected Def<HappeningParamDef>.Ref m_param;

        [SerializableField("userHappeningId", "ハプニング特定するID")]
        protected XorInt m_userHappeningId;

        [SerializableField("randSeed", "ランダム用のシード")]
        protected XorInt m_randSeed;
        
        [SerializableField("attackValue", "建物から受けている攻撃力")]
        protected XorInt m_attackValue;
        
        [SerializableField("startedAt", "ハプニング発生時間")]
        protected DateTime m_startedAt;

        [TemporaryOptional, SerializableField("rewards", "成功時の報酬")]
        protected List<Reward> m_rewards = new List<Reward>();

        [TemporaryOptional, SerializableField("friendReward", "成功時の報酬")]
        protected FriendReward m_friendrewards = new FriendReward();
        
        public class FriendReward
        {
            [TemporaryOptional, SerializableField("baseReward", "成功時の報酬")]
            protected Reward m_baseReward;
            [TemporaryOptional, SerializableField("visitorRewards")]
            protected List<VisitorRewardModel> m_visitorRewards = new List<VisitorRewardModel>();

            public Reward baseReward
            {
                get { return m_baseReward; }
            }
            public List<VisitorRewardModel> visitorRewards
            {
                get { return m_visitorRewards; }
            }
        }
        public class VisitorRewardModel
        {
            [SerializableField("count")]
            protected XorInt m_count;
            public int count { get { return (int)m_count; } }

            [SerializableField("reward")]
            protected Reward m_reward;
            public Reward reward { get { return m_reward; } }
        }

        /// <summary>
        /// Not serialized, so each instance starts at zero; it is the running total that tap-reward
        /// thresholds are measured against.
        /// </summary>
        private XorInt m_totalTapCount = 0;

        private Locker m_locker = new Locker();

        /// <summary>
        /// Number of range steps grown above def.GetMinRange(). It is reset to zero on
        /// deserialization, so a loaded happening starts at its minimum range.
        /// </summary>
        private int m_rangeDiff;

        public abstract BuildingModel building { get; }

        public HappeningModel(){}

        /// <summary>
        /// Does not create a status; subclasses must set one before hp, Damage or timing members
        /// are used.
        /// </summary>
        public HappeningModel(HappeningParamDef paramRef, DateTime startedAt, int userHappeningId, List<Reward> rewards, FriendReward friendReward)
        {
            m_param = paramRef.Reference;
            m_userHappeningId = userHappeningId;
            m_startedAt = startedAt;
            m_rewards = rewards;
            m_friendrewards = friendReward;
        }

        void IDeserializationHandler.OnDeserialize()
        {
            m_rangeDiff = 0;
        }
        
        public HappeningParamDef param { get { return m_param.Value; } }
        public string hash { get { return m_userHappeningId.ToString(); } }
        public int userHappeningId { get { return (int)m_userHappeningId; } }

        protected virtual HappeningStatus happeningStatus { get; set; }
        public int randSeed
        {
            get { return (int)m_randSeed; }
        }
        public List<Reward> rewards
        {
            get { return m_rewards; }
        }

        public int attackValue
        {
            get { return (int)m_attackValue; }
        }

        public DateTime startedAt { get { return m_startedAt; } }
        public HappeningType type { get { return def.type; } }
        public HappeningDef def { get { return param.happeningDef; } }

        public Color color
        {
            get
            {
                if (def.type == HappeningType.FIRE)
                {
                    // progress is measured against param.duration, not the area-scaled duration,
                    // and is not clamped. At progress 0 the color is def.color halved; at 1 it is
                    // black; alpha is forced to 1 in both cases.
                    float progress = (float)(GetTimeElapsed().TotalSeconds / param.duration.TotalSeconds);
                    var c = ((def.color * (1f - progress)) + (Color.black * progress)) / 2f;
                    c.a = 1f;
                    return c;
                }
                else
                {
                    return def.color;
                }
            }
        }

        /// <summary>
        /// Stored hp minus time-based damage, so hp falls as time passes without any writes and can
        /// go below zero.
        /// </summary>
        public int hp { get { return (int)happeningStatus.hp - GetCurrentDamage(); } }
        public DateTime lastUpdatedAt
        {
            get
            {
                // The time when support last changed; it falls back to startedAt whenever
                // DateTimeUtil.IsValid rejects the stored value.
                return (DateTimeUtil.IsValid(happeningStatus.lastUpdatedAt) ? happeningStatus.lastUpdatedAt : startedAt);
            }
        }

        public FriendReward friendrewards
        {
            get { return m_friendrewards; }
        }
        public int totalTapCount
        {
            get { return (int)m_totalTapCount; }
        }
        public List<Reward> AddTapCountAndGetWewards(int count)
        {
            // Pays each visitor reward whose threshold lies in (old total, old total + count].
            // Example: total 3 and count 4 pay thresholds 4 to 7 and leave total 7; an already
            // reached threshold of 3 is not paid again, and count 0 pays nothing.
            var rewards = this.m_friendrewards.visitorRewards.Where(r => { return (int)m_totalTapCount < r.count && r.count <= (int)m_totalTapCount + count; })
                                            .Select(r => { return r.reward; })
                                            .ToList();

            m_totalTapCount = (int)m_totalTapCount + count;

            return rewards;
        }
        /// <summary>
        /// Derived from the attack value, unlike isSupported, which reads the flag on the status.
        /// </summary>
        public bool supported { get { return attackValue != 0; } }

        public bool completed
        {
            get;
            set;
        }
        public bool isSupported { get { return happeningStatus.isSupported; } }
        public StaffDef supportStaff { get { return happeningStatus.supportStaff; } }

        public Locker locker { get { return m_locker; } }
        /// <summary>
        /// Not clamped, so it goes negative once hp drops below zero.
        /// </summary>
        public float currentHpPercentage { get { return hp / (float)param.hp * 100f; } }

        public bool isCompletable
        {
            get
            {
                // completed is never set in this class; callers mark it, which stops a finished
                // happening from completing twice.
                return hp <= 0 && !completed;
            }
        }

        /// <summary>
        /// Scales param.duration by the number of entries in the building's area, so it needs a
        /// non-null building. Example: 10 minutes and 4 entries give 40 minutes.
        /// </summary>
        private TimeSpan duration { get { return param.duration.Mul(building.GetArea().Count); } }
        
        public float GetGrowingSpeed ()
        {
            // Growth stops completely as soon as an attack value is set.
            return (supported) ? 0f : 1f;
        }

        public TimeSpan GetTimeElapsed()
        {
            return TimeProvider.time - startedAt;
        }

        public TimeSpan GetTimeElapsedForGrowing()
        {
            // Growth time is the stored amount plus the time since lastUpdatedAt times the speed,
            // so for supported happenings it stays frozen at the stored value.
            return happeningStatus.timeElapsedForGrowing + (TimeProvider.time - lastUpdatedAt).Mul(GetGrowingSpeed ());
        }

        public IEnumerable<BuildingDef> GetRescuers()
        {
            // Lazy query over all building definitions; it is evaluated again on each enumeration
            // and keeps buildings whose happening skill matches this type.
            return Def<BuildingDef>.GetAll().Where(x => x.activeSkill is HappeningBuildingActiveSkill)
                    .Where(x =>
                    {
                        var f = (x.activeSkill as HappeningBuildingActiveSkill).skillParam.happeningType == this.type;
                        return f;
                    });
        }

        public void Update(RescueHappeningAction.HappeningResuceSendData action, StaffDef staff)
        {
            // lastUpdatedAt is reset before Damage so the attack count in GetCurrentDamage
            // restarts from zero. The stored growth time is replaced by the action's value, and
            // the new attack value stops further growth.
            happeningStatus.isSupported = true;
            happeningStatus.lastUpdatedAt = TimeProvider.time;
            happeningStatus.SetSupportStaff(staff);
     
            happeningStatus.timeElapsedForGrowing = action.timeElapsedForGrowing;
            this.m_attackValue = action.attackValue;
            happeningStatus.isSupported = true;
            Damage(action.reduceValue);
        }

        public int GetAttackCount()
        {
            // Whole seconds since lastUpdatedAt, divided by the length of a one-second
            // ScalableTimeSpan and truncated. Example: 2.9 seconds over a 1-second span gives 2.
            return (int)((TimeProvider.time - lastUpdatedAt).TotalSeconds / new ScalableTimeSpan(TimeSpan.FromSeconds(1)).TotalSeconds);
        }

        public int GetCurrentDamage()
        {
            // Example: attack 5, three attacks, reserveSpeed 2 and 10 seconds since start give 15
            // + 20 = 35. The reserve term runs from startedAt and is not reset by Update.
            return (int)((int)m_attackValue * GetAttackCount() + (int)def.reserveSpeed  * (TimeProvider.time - startedAt).TotalSeconds);
        }

        public void FriendSupport(int count)
        {
            Damage(ConstantsDef.Instance.friendSupportDamage * count);
        }

        public virtual void Damage(int damage)
        {
            HappeningStatus status = happeningStatus;
            // Writes into the shared status object; a negative damage raises hp.
            status.hp = (int)status.hp - damage;
        }

        private float GetGrowingRate()
        {
            var elapsed = GetTimeElapsedForGrowing();
            // Fraction of the area-scaled duration spent growing, clamped to the range 0 to 1.
            return UnityEngine.Mathf.Clamp01((float)(elapsed.TotalSeconds / duration.TotalSeconds));
        }

        public void Grow()
        {
            m_rangeDiff += 1;
        }

        public int GetRange()
        {
            return def.GetMinRange() + m_rangeDiff;
        }

        public DateTime GetGrowAt()
        {
            // If max range equals min range, m_rangeDiff is still 0 here, so this returns Never
            // before the division below could divide by zero.
            if (m_rangeDiff == def.GetMaxRange() - def.GetMinRange() || GetGrowingSpeed() == 0.0f)
            {
                return DateTimeUtil.Never;
            }

            // Splits the duration into equal steps, one per range step. Example: 40 minutes over 4
            // steps gives 10 minutes each. With m_rangeDiff 1 and 5 minutes already grown, the
            // next growth is at lastUpdatedAt + 15 minutes.
            var unit = duration.Ticks / (def.GetMaxRange() - def.GetMinRange());

            var growTimeSpan = TimeSpan.FromTicks((m_rangeDiff + 1) * unit);

            return lastUpdatedAt + (growTimeSpan - happeningStatus.timeElapsedForGrowing);
        }

        public string GetBadStatusString()
        {
            return def.GetBadStatusString();
        }

        public override string ToString()
        {
            return string.Format("Happeing({0}, {1})", def, (!supported) ? "unsupported" : "supported");
        }

        public int CompareTo(HappeningModel other)
        {
            // When either building is null, ties on def id stay equal (0).
            var priority = def.id.CompareTo(other.def.id);

            if (priority == 0 && building != null && other.building != null)
            {
                return building.hash.CompareTo(other.building.hash);
            }

            return priority;
        }
    }

    /// <summary>
    /// Has no target; members that use building, such as duration or GetGrowAt, need a building and
    /// cannot be used here.
    /// </summary>
    [SubClass(HappeningTargetType.NONE)]
    public class NoneHappeningModel : HappeningModel
    {
        public NoneHappeningModel() : base() { }
        public override BuildingModel building
        {
            get
            {
                return null;
            }
        }
    }

    [SubClass(HappeningTargetType.BUILDING)]
    public class BuildingHappeningModel : HappeningModel
    {
        [SerializableField("happeningStatus")]
        protected BuildingHappeningStatus m_happeningStatus;

        public BuildingHappeningModel() : base() { }

        public BuildingHappeningModel(HappeningParamDef paramRef, DateTime startedAt, int userHappeningId, string hash, int attackValue, List<Reward> rewards, FriendReward friendReward) : base(paramRef, startedAt, userHappeningId, rewards, friendReward)
        {
            // Starts at the param's full hp. A positive attack value marks the happening supported
            // from startedAt, so attack counting begins at the start.
            m_happeningStatus = new BuildingHappeningStatus();
            m_happeningStatus.hp = paramRef.hp;
            m_happeningStatus.buildingHash = hash;
            m_attackValue = attackValue;
            if (m_attackValue > 0)
            {
                m_happeningStatus.isSupported = true;
                m_happeningStatus.lastUpdatedAt = startedAt;
            }
        }

        protected override HappeningStatus happeningStatus
        {
            get
            {
                return m_happeningStatus;
            }

            set
            {
                // A status of any other type is stored as null because of the as cast.
                m_happeningStatus = value as BuildingHappeningStatus;
            }
        }

        public string buildingHash
        {
            get
            {
                return m_happeningStatus.buildingHash;
            }
        }

        public override BuildingModel building
        {
            get
            {
                // Looked up by hash in the current session on every access, so it reflects the
                // session's current buildings.
                return Session.current.buildings.GetByHash((happeningStatus as BuildingHappeningStatus).buildingHash);
            }
        }

        public bool IsMatch(BuildingModel building)
        {
            return m_happeningStatus.buildingHash == building.hash;
        }

        public override void Damage(int damage)
        {
            base.Damage(damage);
            // Emitted after hp is reduced, so listeners read the new value; this needs the
            // building to be found in the session.
            building.Emit(BuildingModel.EventType.HAPPENING_DAMAGE, this);
        }

        public class BuildingHappeningStatus : HappeningStatus
        {
            [SerializableField("buildingHash")]
            public string buildingHash;
        }
    }

    public abstract class HappeningStatus
    {
        [SerializableField("hitPoint", "現在HP")]
        public XorInt hp;

        [Optional, SerializableField("timeElapsedForGrowing", "ハプニングを放置経過した時間間隔(領域拡大用)。スピードが更新される度に変更されます")]
        public TimeSpan timeElapsedForGrowing;
        
        [Optional, SerializableField("supportedAt", "最終更新時刻")]
        public DateTime lastUpdatedAt;

        [SerializableField("isSupported", "なんらかでハプニングに対応したかどうか"), Optional]
        public bool isSupported;

        [SerializableField("supportStaffId", "最初にサポートしたスペシャリスト"), Optional]
        protected Def<StaffDef>.Ref m_supportStaffId;

        public StaffDef supportStaff
        {
            get
            {
                // Null when no staff was set or the id is 0.
                return m_supportStaffId != null && m_supportStaffId.id != 0 ? m_supportStaffId.Value : null;
            }
        }

        public void SetSupportStaff(StaffDef staff)
        {
            // Replaces any earlier reference on each call; Update calls it on every rescue.
            m_supportStaffId = staff.Reference;
        }
    }

    /// <summary>
    /// Record of a happening before it starts: param, start time, seed and reward lists. Its public
    /// locker is also exposed through ILockable.
    /// </summary>
    public class HappeningReservedModel : ILockable
    {
        public Locker locker = new Locker();
        Locker ILockable.locker { get { return locker; } }

        [SerializableField("userHappeningId")]
        protected XorInt m_userHappeningId;
        public int userHappeningId { get { return (int)m_userHappeningId; } }

        [SerializableField("happeningParamId")]
        protected Def<HappeningParamDef>.Ref m_happening;
        public HappeningParamDef happening { get { return m_happening.Value; } } 

        [SerializableField("startedAt")]
        protected DateTime m_startedAt;
        public DateTime startedAt { get { return m_startedAt; } }

        [Optional]
        [SerializableField("rewards")]
        protected List<Reward> m_rewards;
        public List<Reward> rewards { get { return m_rewards; } }
        
        [Optional]
        [SerializableField("preventionRewards")]
        protected List<Reward> m_preventionRewards;
        public List<Reward> preventionRewards { get { return m_preventionRewards; } }

        [TemporaryOptional]
        [SerializableField("friendReward")]
        protected HappeningModel.FriendReward m_friendReward = new HappeningModel.FriendReward();
        public HappeningModel.FriendReward friendReward { get { return m_friendReward; } }

        [SerializableField("randSeed")]
        protected XorInt m_randSeed;
        public int randSeed { get { return (int)m_randSeed; } }
        
        public HappeningReservedModel() { }
        /// <summary>
        /// Sets only the param reference; the other fields keep their defaults, and the two
        /// Optional reward lists start as null.
        /// </summary>
        public HappeningReservedModel(int happeningParamId)
        {
            m_happening = new Def<HappeningParamDef>.Ref(happeningParamId);
        }
    }
}

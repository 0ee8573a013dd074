/*
 * Tracks one mining site's accumulated depth, the end of its fever period and the time of the last
 * dig. Depth maps to a MiningLevelDef through the mining definition. The level getters and depth
 * properties all derive from the current depth and the next level, treating a missing next level
 * as max level. TryMiningLevelUp is the only method that adds depth.
 */
using President.Models.Defs;
using System;

namespace President.Models
{
    public class MiningModel
    {
        [SerializableField("id")]
        protected Def<MiningDef>.Ref m_miningId;
        [SerializableField("depth")]
        protected XorInt m_depth;
        [SerializableField("feverEndAt")]
        protected DateTime m_endFeverAt;


        public MiningModel() { }
        public MiningModel(MiningDef def)
        {
            this.m_miningId = def.Reference;
            this.m_depth = 0;
        }

        public MiningDef mining { get { return m_miningId.Value; } }

        public int depth { get { return m_depth; } }

        public DateTime endFeverAt { get { return m_endFeverAt; } }

        /// <summary>
        /// Not marked as a serializable field, so it holds only values set during this run.
        /// </summary>
        public DateTime lastMiningAt { get; private set; }

        public void SetFever(DateTime end)
        {
            m_endFeverAt = end;
        }

        /// <summary>
        /// Also true when no fever was ever set, because the default DateTime is the minimum.
        /// </summary>
        public bool isExpired
        {
            get
            {
                return TimeProvider.time >= m_endFeverAt;
            }
        }

        public void SetMiningTime()
        {
            lastMiningAt = TimeProvider.time;
        }

        /// <summary>
        /// Depth is added even when no level boundary is crossed. For example, depth 95 plus 10
        /// gives 105. If the level at 105 is above the level at 95, the building's location cache
        /// is purged and the method returns true. Otherwise it returns false, but the depth stays
        /// at 105.
        /// </summary>
        public bool TryMiningLevelUp(int value)
        {
            MiningLevelDef nowLevel = MiningLevelDef.GetByDepth(mining, depth);

            m_depth = m_depth + value;

            var nextLevel = MiningLevelDef.GetByDepth(mining, depth);

            if (nowLevel < nextLevel)
            {
                mining.building.PurgeLocationCache();
                return true;
            }

            return false;
        }

        public MiningLevelDef GetCurrentLevel()
        {
            return mining.GetLevel(depth);
        }

        public MiningLevelDef GetNextLevel()
        {
            return GetCurrentLevel().GetNextLevel();
        }

        public int currentLevelDepth
        {
            get
            {
                return GetCurrentLevel().GetCurrentLevelValue(depth);
            }
        }

        /// <summary>
        /// Returns 0 at max level instead of a distance.
        /// </summary>
        public int nextLevelDepth
        {
            get
            {
                return GetNextLevel() == null ? 0 : GetCurrentLevel().GetNextDistanceValue();
            }
        }

        /// <summary>
        /// At max level there is no next level, so the current level's depth is returned.
        /// </summary>
        public int nextLevelTotalDepth
        {
            get
            {
                return GetNextLevel() == null ? GetCurrentLevel().depth : GetNextLevel().depth;
            }
        }

        public bool isMaxLevel
        {
            get
            {
                return GetNextLevel() == null;
            }
        }
    }
}

/*
 * Extends PlayingLoginModel with the single-play login payload: missions, scene references, locked
 * UI behaviours, optional first-run instructions, completed achievements, news id, total play-day
 * count and an optional share reward. Most values are only read back through getters or overrides.
 * Insufficient resources and instructions are the two that can be replaced after load, through
 * SetInsufficients and SetInstructions.
 */
using System.Collections.Generic;
using President.Models.Defs;
using President.Tutorial;

namespace President.Models
{
    public class SingleLoginModel : PlayingLoginModel
    {
        [SerializableField("missions")]
        protected Missions m_missions;
        [SerializableField("scenes")]
        protected List<Def<SceneDef>.Ref> m_sceneIds;
        [SerializableField("locks")]
        protected List<GameUIElement.Behaviour> m_lockUIs;

        [Optional]
        [SerializableField("instructions","初回演出のInstructions")]
        protected SerializableAsset<Instructions>.Ref m_instructions;
        [SerializableField("achievements", "達成済みachievement")]
        [Optional]
        protected List<AchievementModel> m_completeAchievements = null;
        /// <summary>
        /// Starts as an empty InsufficientResources rather than coming from the payload. Because
        /// SetInsufficients ignores null, the insufficients override never returns null.
        /// </summary>
        private InsufficientResources m_insufficients = new InsufficientResources();

        [SerializableField("newsId")]
        protected XorInt m_newsId;
        [SerializableField("totalPlayDayCount")]
        protected XorInt m_totalPlayDayCount;
        [Optional]
        [SerializableField("shareReward")]
        protected ShareScreenShotModel m_shareRewardModel;

        public SingleLoginModel()
        {
        }

        /// <summary>
        /// Takes a user and an area but ignores both, leaving every field at its declared default.
        /// </summary>
        public SingleLoginModel(UserModel user, AreaModel area)
        {

        }

        public override InsufficientResources insufficients
        {
            get {
                return m_insufficients;
            }
        }
        /// <summary>
        /// A null argument is ignored and the current object stays. A non-null one replaces it and
        /// is dumped right away.
        /// </summary>
        public void SetInsufficients(InsufficientResources insufficients)
        {
            if (insufficients != null)
            {
                m_insufficients   = insufficients;
                m_insufficients.Dump();
            }
        }

        public override Missions missions
        {
            get { return m_missions; }
        }

        public override List<Def<SceneDef>.Ref> scenes
        {
            get { return m_sceneIds; }
        }

        public override List<GameUIElement.Behaviour> lockUIs
        {
            get { return m_lockUIs; }
        }

        public override Instructions instructions
        {
            // Resolves the asset reference on each read. Returns null when no instructions were
            // sent or set.
            get { return m_instructions != null ? m_instructions.value : null; }
        }

        public List<AchievementModel> completeAchievements
        {
            get {  return m_completeAchievements; }
        }

        public override int newsId
        {
            get {  return m_newsId; }
        }

        public int totalPlayDayCount
        {
            get { return m_totalPlayDayCount; }
        }

        public ShareScreenShotModel shareRewardModel
        {
            get { return m_shareRewardModel; }
        }

        public void SetInstructions(SerializableAsset<Instructions>.Ref instructions)
        {
            m_instructions = instructions;
        }

    }
}

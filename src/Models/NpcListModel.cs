/*
 * Read-only models for a list of NPC stages, filled from serialized fields whose attribute keys
 * name the data. A list holds a title file name and its stages. Each stage carries its display
 * data, win rewards, sub-missions, a tournament and progress flags. Each sub-mission holds a
 * description, a completion flag and rewards. Image properties build a sprite from the stored file
 * name on each read.
 */
using System.Collections.Generic;

namespace President.Models
{
    public class NpcListModel
    {
        /// <summary>
        /// The serialized key is "titleFileName", not the field's name, so renaming the field
        /// leaves the data format unchanged.
        /// </summary>
        [SerializableField("titleFileName")]
        string m_titleFilename;

        [SerializableField("npcs")]
        List<NpcStageModel> m_npcs;

        public string titleFilename { get { return m_titleFilename; } }
        /// <summary>
        /// Returns null when the title file name is null or empty, otherwise a Common sprite for
        /// that name.
        /// </summary>
        public SpriteRepresentation titleImage { get { return string.IsNullOrEmpty(m_titleFilename) ? null : SpriteRepresentation.Common(m_titleFilename); } }
        public List<NpcStageModel> npcs { get { return m_npcs; } }
    }

    public class NpcStageModel
    {
        [SerializableField("name")]
        string m_name;
        
        [SerializableField("level")]
        string m_level;

        [SerializableField("fileName")]
        string m_filename;
        
        [SerializableField("multiId"), TemporaryOptional, System.Obsolete]
        int m_multiId;
        
        [SerializableField("winRewards")]
        List<Reward> m_winRewards;
        
        [SerializableField("subMissions")]
        List<NpcSubMissionModel> m_subMissions;

        /// <summary>
        /// This is the only protected field here, so a subclass can read or set the tournament
        /// directly.
        /// </summary>
        [SerializableField("tournament")]
        protected TournamentModel m_tournament;

        [SerializableField("cleared")]
        bool m_cleared;

        [SerializableField("new")]
        bool m_isNew;
        
        [SerializableField("unlocked")]
        bool m_unlocked;

        [SerializableField("unlockConditionText")]
        string m_unlockDescription;
        
        public string name { get { return m_name; } }
        public string level { get { return m_level; } }
        public string filename { get { return m_filename; } }
        /// <summary>
        /// Uses the Specialist sprite source, unlike the list title, and is null for a null or
        /// empty file name.
        /// </summary>
        public SpriteRepresentation image { get { return string.IsNullOrEmpty(m_filename) ? null : SpriteRepresentation.Specialist(m_filename); } }
        public int multiId { get { return m_multiId; } }
        /// <summary>
        /// Hands out the stored list itself, so a caller that adds or removes items changes this
        /// model.
        /// </summary>
        public List<Reward> winRewards { get { return m_winRewards; } }
        public List<NpcSubMissionModel> subMissions { get { return m_subMissions; } }
        public TournamentModel tournament { get { return m_tournament; } }
        public bool cleared { get { return m_cleared; } }
        public bool isNew { get { return m_isNew; } }
        public bool unlocked { get { return m_unlocked; } }
        public string unlockDescription { get { return m_unlockDescription; } }
    }

    public class NpcSubMissionModel
    {
        [SerializableField("description")]
        string m_description;
        
        /// <summary>
        /// The data key is "cleared" while the field and property say completed, so the key must
        /// stay as is.
        /// </summary>
        [SerializableField("cleared")]
        bool m_completed;
        
        [SerializableField("rewards")]
        List<Reward> m_rewards;

        public string description { get { return m_description; } }
        public bool completed { get { return m_completed; } }
        public List<Reward> rewards { get { return m_rewards; } }
    }
}

/*
 * Read-only result of a mining action as deserialized from the payload. It holds the rewards and
 * triggered events, optional rewards for an owner, the dig and reward sound names, the depth
 * reached and a critical flag. Nothing in the class changes these values after deserialization;
 * they are reachable only through getters.
 */
namespace President.Models
{
    using System.Collections.Generic;

    public class MiningResponseModel
    {
        [SerializableField("rewards")]
        protected List<Reward> m_rewards;
        [SerializableField("events")]
        protected List<TargetData> m_events;
        [SerializableField("ownerRewards")]
        [Optional]
        protected List<Reward> m_ownerRewards;
        [SerializableField("digSoundName")]
        protected TranslateModel m_digSoundName;
        [SerializableField("rewardSoundName")]
        protected TranslateModel m_rewardSoundName;
        [SerializableField("depth")]
        protected XorInt m_depth;
        [SerializableField("critical")]
        [TemporaryOptional]
        protected bool m_critical;

        public MiningResponseModel()
        {
        }

        public List<Reward> rewards
        {
            get { return m_rewards; }
        }

        public List<TargetData> events
        {
            get { return m_events; }
        }

        public List<Reward> ownerRewards
        {
            get { return m_ownerRewards; }
        }

        public string digSoundName
        {
            // Both sound names are stored as TranslateModel and handed out as string through its
            // conversion to string.
            get { return m_digSoundName; }
        }

        public string rewardSoundName
        {
            get { return m_rewardSoundName; }
        }

        public int depth
        {
            get { return m_depth; }
        }

        public bool critical
        {
            get { return m_critical; }
        }
    }
}

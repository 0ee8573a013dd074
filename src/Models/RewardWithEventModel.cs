/*
 * Deserialized pair of a reward list, under the key reward, and a list of TargetData events, both
 * exposed read-only.
 */
namespace President.Models
{
    using System.Collections.Generic;

    public class RewardWithEventModel
    {
        [SerializableField("reward")]
        protected List<Reward> m_rewards;
        [SerializableField("events")]
        protected List<TargetData> m_events;

        public List<Reward> rewards
        {
            get { return m_rewards; }
        }

        public List<TargetData> events
        {
            get { return m_events; }
        }
    }
}

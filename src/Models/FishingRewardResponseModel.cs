/*
 * Holds the reward list and event targets returned for a fishing reward, each filled by the
 * serializer from its key and exposed read-only.
 */
using System.Collections.Generic;
namespace President.Models
{
    public class FishingRewardResponseModel
    {
        [SerializableField("rewards")]
        protected List<Reward> m_rewards;

        [SerializableField("events")]
        protected List<TargetData> m_events;

        public FishingRewardResponseModel()
        {

        }

        public List<Reward> rewards { get { return m_rewards; } }

        public List<TargetData> events { get { return m_events; } }
    }
}

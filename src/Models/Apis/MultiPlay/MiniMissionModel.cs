using System.Collections.Generic;
using System.Linq;

namespace President.Models.Apis.MultiPlay
{
    /// <summary>
    /// A mini mission of a match as the server describes it: its name, what completes it and
    /// what it pays.
    /// </summary>
    public class MiniMissionModel
    {
        [SerializableField("id")]
        protected XorInt m_id;

        [SerializableField("name", "ミッション名")]
        protected TranslateModel m_name;

        [SerializableField("completeConditions", "達成条件"), Optional]
        protected List<Condition> m_completeConditions = new List<Condition>();

        [SerializableField("rewards", "報酬"), Optional]
        protected List<Reward> m_rewards = new List<Reward>();

        public int id { get { return m_id; } }

        public string name { get { return m_name; } }

        /// <summary>
        /// Only the conditions about the user (TargetUserCondtion) count.
        /// </summary>
        public List<TargetUserCondtion> completeConditions
        {
            get
            {
                return m_completeConditions == null
                    ? new List<TargetUserCondtion>()
                    : m_completeConditions.OfType<TargetUserCondtion>().ToList();
            }
        }

        public List<Reward> rewards { get { return m_rewards ?? new List<Reward>(); } }
    }
}

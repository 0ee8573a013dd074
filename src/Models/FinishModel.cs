using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    /// <summary>
    /// Result of a finished match for everyone in it: the players in rank order, this player's
    /// rank, the rewards and the rating before and after. Enumerating it gives the ranked players.
    /// </summary>
    public class FinishModel : IEnumerable<RankedUserModel>
    {
        [SerializableField("ranks", "順位順のプレイヤー")]
        protected List<RankedUserModel> m_ranks = new List<RankedUserModel>();

        [SerializableField("rank", "自分の順位")]
        protected XorInt m_rank;

        [SerializableField("rewards", "報酬"), Optional]
        protected List<Reward> m_rewards = new List<Reward>();

        [SerializableField("beforeRate", "対戦前のレート"), Optional]
        protected XorInt m_beforeRate;

        [SerializableField("afterRate", "対戦後のレート"), Optional]
        protected XorInt m_afterRate;

        [SerializableField("isTutorial", "チュートリアルの対戦か"), Optional]
        protected bool m_isTutorial;

        public FinishModel()
        {
        }

        /// <summary>
        /// A result made on this client from users already in rank order. Only tutorial matches
        /// finish without the server, so it is marked as a tutorial and carries no rewards.
        /// </summary>
        public FinishModel(IEnumerable<UserModel> ranked, int rank)
        {
            var position = 0;
            // The rank shown for each player is its place in the given order, starting at 1.
            m_ranks = ranked.Select(u => new RankedUserModel(u) { rank = ++position }).ToList();
            m_rank = rank;
            m_isTutorial = true;
        }

        public List<RankedUserModel> ranks { get { return m_ranks; } }

        public int rank { get { return m_rank; } }

        public List<Reward> rewards { get { return m_rewards; } }

        public int beforeRate { get { return m_beforeRate; } }

        public int afterRate { get { return m_afterRate; } }

        public bool isTutorial { get { return m_isTutorial; } }

        public IEnumerator<RankedUserModel> GetEnumerator()
        {
            return m_ranks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Holds the matchmaking result: the tournament read from the "multi" key, the matched users and an
 * optional interval, all read-only.
 */
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// マッチング結果(/matching/)
    /// </summary>
    public class MatchMakingModel
    {
        /// <summary>
        /// The response key is "multi", although the field holds a TournamentModel.
        /// </summary>
        [SerializableField("multi")]
        private TournamentModel m_tournament;

        [SerializableField("users")]
        private List<MatchingUserModel> m_users;

        /// <summary>
        /// Optional, so it stays 0 when the response omits it.
        /// </summary>
        [SerializableField("interval")]
        [Optional]
        private int m_interval;

        public MatchMakingModel()
        {
        }

        public TournamentModel tournament { get { return m_tournament; } }

        public List<MatchingUserModel> users { get { return m_users; } }

        public int interval { get { return m_interval; } }
    }
}

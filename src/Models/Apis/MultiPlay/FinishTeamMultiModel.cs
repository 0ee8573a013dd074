/*
 * Holds the result of a team match, read through the SerializableField names and exposed
 * read-only. m_teams is expected to hold two entries, the left team at index 0 and the right team
 * at index 1, and the win and draw checks compare their totalPoint. The grade and rate fields are
 * XorInt values that the properties turn into int. CreateDummy builds a filled instance locally,
 * with no parsing.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Apis.MultiPlay
{
    /// <summary>
    /// Result (or progress) of a team match: the two teams, this player's grade in each category
    /// (an index into the S-to-D table, higher is better), the rewards and the rating change.
    /// </summary>
    public class FinishTeamMultiModel
    {
        /// <summary>
        /// If fewer than two teams arrive, GetLeftTeam or GetRightTeam throws
        /// ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        [SerializableField("teams", "左右のチームの成績")]
        protected List<FinishTeamModel> m_teams = new List<FinishTeamModel>();

        [SerializableField("populationRank", "人口の評価"), Optional]
        protected XorInt m_populationRank;

        [SerializableField("coinRank", "取得コインの評価"), Optional]
        protected XorInt m_coinRank;

        [SerializableField("areaRank", "面積の評価"), Optional]
        protected XorInt m_areaRank;

        [SerializableField("flagRank", "フラッグの評価"), Optional]
        protected XorInt m_flagRank;

        [SerializableField("contributionRank", "貢献度の評価"), Optional]
        protected XorInt m_contributionRankRank;

        [SerializableField("overallRank", "総合評価"), Optional]
        protected XorInt m_overallRank;

        [SerializableField("rewards", "報酬"), Optional]
        protected List<Reward> m_rewards = new List<Reward>();

        [SerializableField("battleRewards", "個人成績を反映した報酬"), Optional]
        protected List<BattleRewardModel> m_battleRewards = new List<BattleRewardModel>();

        [SerializableField("offlineUsers", "途中で抜けたユーザ"), Optional]
        protected List<Users.Ref> m_offlineUsers = new List<Users.Ref>();

        [SerializableField("beforeRate", "対戦前のレート"), Optional]
        protected XorInt m_beforeRate;

        [SerializableField("afterRate", "対戦後のレート"), Optional]
        protected XorInt m_afterRate;

        [SerializableField("showFlag", "フラッグを表示するか"), Optional]
        protected bool m_showFlag;

        [SerializableField("showOffice", "本社買収を表示するか"), Optional]
        protected bool m_showOffice;

        [SerializableField("showReward", "報酬を表示するか"), Optional]
        protected bool m_showReward;

        [SerializableField("showRating", "レートを表示するか"), Optional]
        protected bool m_showRating;

        public FinishTeamMultiModel()
        {
        }

        public int populationRank { get { return m_populationRank; } }

        public int coinRank { get { return m_coinRank; } }

        public int areaRank { get { return m_areaRank; } }

        public int flagRank { get { return m_flagRank; } }

        public int contributionRankRank { get { return m_contributionRankRank; } }

        public int overallRank { get { return m_overallRank; } }

        public List<Reward> rewards { get { return m_rewards; } }

        public List<BattleRewardModel> battleRewards { get { return m_battleRewards; } }

        public List<Users.Ref> offlineUsers { get { return m_offlineUsers; } }

        public int beforeRate { get { return m_beforeRate; } }

        public int afterRate { get { return m_afterRate; } }

        public bool showFlag { get { return m_showFlag; } }

        public bool showOffice { get { return m_showOffice; } }

        public bool showReward { get { return m_showReward; } }

        public bool showRating { get { return m_showRating; } }

        public FinishTeamModel GetLeftTeam()
        {
            return m_teams[0];
        }

        public FinishTeamModel GetRightTeam()
        {
            return m_teams[1];
        }

        /// <summary>
        /// This is a strict comparison. Left 120 against right 100 gives true, but 100 against 100
        /// gives false here and true from IsDraw. A caller that checks IsDraw first can therefore
        /// read false as a win for the right team.
        /// </summary>
        public bool IsLeftTeamWin()
        {
            return GetLeftTeam().totalPoint > GetRightTeam().totalPoint;
        }

        public bool IsDraw()
        {
            // Ties are exact equality of the two totals.
            return GetLeftTeam().totalPoint == GetRightTeam().totalPoint;
        }

        /// <summary>
        /// A random result for trying the result screens without a server: the first user leads
        /// the left team and the last one the right team, every grade is rank, and there is one
        /// dummy reward.
        /// </summary>
        public static FinishTeamMultiModel CreateDummy(List<UserModel> users, int rank)
        {
            // First() and Last() throw InvalidOperationException on an empty list. With a single
            // user, both teams are built from that same user.
            var model = new FinishTeamMultiModel();
            model.m_teams = new List<FinishTeamModel>
            {
                FinishTeamModel.CreateDummy(users.First()),
                FinishTeamModel.CreateDummy(users.Last()),
            };
            model.m_populationRank = rank;
            model.m_coinRank = rank;
            model.m_areaRank = rank;
            model.m_flagRank = rank;
            model.m_contributionRankRank = rank;
            model.m_overallRank = rank;
            model.m_battleRewards = new List<BattleRewardModel> { BattleRewardModel.CreateDummy() };
            // The rewards list mirrors the battle rewards, so both lists carry the same one dummy
            // reward.
            model.m_rewards = model.m_battleRewards.Select(x => x.reward).ToList();
            model.m_showFlag = true;
            model.m_showOffice = true;
            model.m_showReward = true;
            // m_showRating stays false, and beforeRate and afterRate are not set.
            return model;
        }
    }
}

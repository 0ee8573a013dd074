/*
 * Describes the reward for one rank in a star or coin ranking: the rank, the optional name of the
 * ranked kind, the score and a list of Reward entries, all behind read-only getters. fileName
 * relies on TranslateModel's implicit conversion to string, and rank unwraps its XorInt through
 * .value.
 */
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// 報酬内容  モデル
    /// </summary>
    public class StarCoinRankingRewardResponseModel
    {

        [SerializableField("rank")]
        protected XorInt m_rank;                          // 指定した種別のランキング順位

        [SerializableField("fileName")]
        [Optional]
        protected TranslateModel m_fileName;              // 指定した種別の名前

        [SerializableField("point")]
        protected XorLong m_point;                        // 指定した種別のスターorコインスコア

        [SerializableField("rewards")]
        protected List<Reward> m_rewards;                 // 報酬データ（一つ以上の報酬を含む配列）

        public int rank
        {
            get { return m_rank.value; }
        }
        public string fileName
        {
            get { return  m_fileName; }
        }
        public long point
        {
            get { return  m_point; }
        }
        public List<Reward> rewards
        {
            get { return m_rewards; }
        }


    }
}

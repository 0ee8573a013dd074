/*
 * One row of a star-plus-coin ranking list: rank, region, user id, name, level id, rating id and
 * point total. Every value is read-only. The XorInt fields are unwrapped either through .value or
 * through an implicit conversion to int, and point is a XorLong returned as long through its
 * conversion.
 */
namespace President.Models
{
    /// <summary>
    /// ランキングデータアイテム（リスト用）
    /// </summary>
    public class StarCoinRankingItemResponseModel
    {

        [SerializableField("rank")]
        protected XorInt m_rank;                        // 指定した種別のランキング順位

        [SerializableField("region")]
        protected string m_region;                      // プレイヤーのリージョンコード

        [SerializableField("userId")]
        protected XorInt m_userId;                      // プレイヤーのユーザーID

        [SerializableField("name")]
        protected string m_name;                        // プレイヤーのユーザー名

        [SerializableField("levelId")]
        protected XorInt m_levelId;                     // プレイヤーのレベルID

        [SerializableField("ratingId")]
        protected XorInt m_ratingId;                    // プレイヤーのランクID

        [SerializableField("point")]
        protected XorLong m_point;                      // 指定した種別のスター＋コイン

        /// <summary>
        /// rank and userId read .value directly, while levelId and ratingId rely on the implicit
        /// conversion.
        /// </summary>
        public int rank
        {
            get { return m_rank.value; }
        }
        public string region
        {
            get { return  m_region; }
        }
        public int userId
        {
            get { return m_userId.value; }
        }
        public string  name
        {
            get { return m_name; }
        }
        public int levelId
        {
            get { return m_levelId; }
        }
        public int ratingId
        {
            get { return m_ratingId; }
        }
        public long point
        {
            get { return m_point; }
        }

    }
}

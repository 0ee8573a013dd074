/*
 * Carries the user's coin total and the coin exchange limit. Each is stored as XorInt and read out
 * as a plain int through getters.
 */
namespace President.Models
{
    /// <summary>
    /// 受け取れます返却用クラス
    /// </summary>
    public class SingleCoinRequestModel
    {
        [SerializableField("userCoin")]
        protected XorInt m_userCoin;
        [SerializableField("exchangeLimitCoin")]
        protected XorInt m_exchangeLimitCoin;

        public int userCoin { get { return m_userCoin; } }
        public int exchangeLimitCoin { get { return m_exchangeLimitCoin; } }
    }
}

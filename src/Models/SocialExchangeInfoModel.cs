/*
 * Holds the exchange state shared across requests. It keeps the list of SocialExchangeModel
 * requests, the point pool that Donate adds to and wraps at maxPoint, the reward that is adjusted
 * when the pool fills, and the time of the next allowed request.
 */
using System;
using System.Collections.Generic;

namespace President.Models
{
    public class SocialExchangeInfoModel
    {
        [SerializableField("requests", "要求一覧")]
        protected List<SocialExchangeModel> m_requests;

        /// <summary>
        /// Donate raises this by each donation's rewardPoint. After a completion it leaves only the
        /// remainder below maxPoint.
        /// </summary>
        [SerializableField("currentPoint", "現在のポイント")]
        protected Int32 m_currentPoint;

        [SerializableField("maxPoint", "最大ポイント")]
        protected Int32 m_maxPoint;

        [SerializableField("pointReward", "最大ポイントまで達したときに取得できるリワード")]
        protected Reward m_pointReward;

        [SerializableField("nextRequestAt", "次に自分がリクエストができるようになる時刻")]
        protected DateTime m_nextRequestAt;

        /// <summary>
        /// Defaults to 1 when the data omits ratioValue, and it is read-only here.
        /// </summary>
        [SerializableField("ratioValue", "x○○キャンペーン用倍率")]
        protected Int32 m_ratioValue = 1;

        //-----------------------------------------------------------------------

        public SocialExchangeInfoModel()
        { }

        public List<SocialExchangeModel> requests { get { return m_requests; } }

        public Int32 currentPoint
        {
            get{ return m_currentPoint; }
            set{ m_currentPoint = value; }
        }

        public Int32 maxPoint { get { return m_maxPoint; } }

        public Reward pointReward { get { return m_pointReward; } }

        public DateTime nextRequestAt
        {
            get { return m_nextRequestAt; }
            set { m_nextRequestAt = value; }
        }

        public Int32 ratioValue { get { return m_ratioValue; } }
    }
}

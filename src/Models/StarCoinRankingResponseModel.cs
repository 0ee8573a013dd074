/*
 * Summarizes one bonus ranking: when it ends, the optional name of the ranked target, that
 * target's rank and point total, and the list of friend entries with their ranks. All values are
 * read-only getters over deserialized fields.
 */
using System;
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// バランス変更分類別ボーナスランキング用  集計モデル
    /// </summary>
    public class StarCoinRankingResponseModel
    {
        /// <summary>
        /// ランキング終了日時
        /// </summary>
        [SerializableField("endAt")]
        protected DateTime m_endAt;

        [SerializableField("fileName")]
        [Optional]
        protected TranslateModel m_fileName;      // id対象名称

        [SerializableField("rank")]
        protected XorInt m_rank;                        // id対象のランキング順位

        [SerializableField("point")]
        protected XorLong m_point;                      // 指定した種別のスター＋コイン

        [SerializableField("ranking")]
        protected List<StarCoinRankingItemResponseModel> m_ranking;         // フレンドユーザーのランキング順位リスト [ {rank id}, ... ]

        public DateTime endAt
        {
            get { return m_endAt; }
        }
        /// <summary>
        /// fileName is a TranslateModel that becomes a string through an implicit conversion.
        /// Because the field is Optional, it may be absent from the payload.
        /// </summary>
        public string fileName
        {
            get { return  m_fileName; }
        }
        public int rank
        {
            get { return m_rank.value; }
        }
        public long point
        {
            get { return  m_point; }
        }
        public List<StarCoinRankingItemResponseModel> ranking
        {
            get { return m_ranking; }
        }


    }
}

/*
 * Describes what the current player earned in a finished star coin ranking: a banner, a rank
 * label, points, a title icon and up to five reward icons. Rank, points and rewards come from the
 * response model, while the name and passport come from the current session's user.
 */
using President.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.ViewModels
{
    public class StarCoinRankingRewardViewModel : BasicViewModel
    {
        private StarCoinRankingRewardResponseModel m_model;

        public Command OnRewardBanner = () =>
        {

        };

        public Action<int> OnPlayer = (int x) =>
        {

        };

        public StarCoinRankingRewardViewModel(StarCoinRankingRewardResponseModel model)
        {
            m_model = model;

            SetDirty();
        }

        //バナー
        public SpriteRepresentation BANNER_LOCATION
        {
            get
            {
                //この画像は情報無しとして画面が出ます。専用画像が取得できたら情報上書きする
                return string.IsNullOrEmpty(m_model.fileName) ? SpriteRepresentation.Common("StarCoinRankingReward_Title") : SpriteRepresentation.Common(m_model.fileName);
            }
        }
       
		//rank
        public string rank
        {
            get
            {
                // Rank 7 renders as "7位".
                return m_model.rank + "位";
  
            }
        }
        //point
        public long point
        {
            get
            {
                return m_model.point;
            }
        }
        //名前
        public string userName
        {
            get { return Session.current.user.name; }
        }
        //ユーザ情報
        public PassportModel visitor
        {
            get
            {
                return Session.current.user.passport;
            }
        }
        //ランキング称号
        public string rankingIcon
        {
            get
            {               
                // Rank 4 or lower places get the crown icon, and ranks 1 to 3 get the numbered
                // battle rank icon, e.g. BattleRank03 for third.
                return 4 <= m_model.rank ? "CB_UI_Icon_RankingCrown_A_001" : string.Format("CB_UI_Icon_BattleRank0{0}_A_001", m_model.rank);
            }
        }

        public List<SpriteRepresentation> rewardsIcon
        {           
            get
            {              
                return m_model.rewards.Select(x => x.GetIcon()).ToList();
            }
        }

        public List<bool> enableRewards
        {
            get
            {
                var list = new List<bool>();
                var count = m_model.rewards.Count;

                // Always returns five flags, one per reward slot; with three rewards the result is
                // true, true, true, false, false.
                for (var i = 1; i <= 5; i++)
                {
                    list.Add(count >= i);
                }

                return list;
            }
        }
    }

}

/*
 * Holds either the current or the last star coin ranking for the ranking screen and builds a row
 * view model for each entry. Construction records that the ranking was opened and reports a
 * ShowRankingCondition to missions, but only when the session has missions. Data arrives later
 * through SetRankingData, which must run before any property that reads m_model. The parent's
 * OnPlayer callback is passed to each row that items builds.
 */
using President.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.ViewModels
{
    public class StarCoinRankingViewModel : BasicViewModel
    {
        protected bool m_isCurrent;

        private StarCoinRankingResponseModel m_model;

        public Command OnRewardBanner = () =>
        {

        };

        //ラストランキング呼び出し用
        public Command OnLast = () =>
        {
           
        };

        public Command OnCurrent = () =>
        {

        };

        //プレイヤー情報表示用タップ
        public Action<StarCoinRankingItemResponseModel,object> OnPlayer = (StarCoinRankingItemResponseModel x,object y) =>
        {
           
        };

        public StarCoinRankingViewModel()
        {
            // When missions is null, neither the open flag nor the mission check is applied.
            if (Session.current.missions != null)
            {
                Session.current.SetFlgRankingOpen();
                Session.current.missions.CheckCondition<ShowRankingCondition>(null, 1);
            }
        }

        //バナー
        public SpriteRepresentation BANNER_LOCATION
        {
            get
            {
                // Only the current ranking shows a banner; the last ranking returns null.
                return isCurrent ? SpriteRepresentation.Common(m_model.fileName) : null;
    
            }
        }
        //今のランク
        public string rank
        {
            get
            {
                // This rank label comes from the session user's level id, not from the ranking
                // model.
                return Session.current.user.level.id.ToString();
            }
        }
        //今のbp
        public long bp
        {
            get
            {
                // Zero or negative points display as 0.
                return m_model.point <= 0? 0 : m_model.point;
            }
        }
        //名前
        public string userName
        {
            get { return Session.current.user.name; }
        }
        //1から3位まではランキングアイコンを表示する
        public bool isRankIcon
        {
            get
            {
                return m_model.rank <= 3;
            }
        }

        //自分のランキング
        public string userRank
        {
            get
            {
                return m_model.rank.ToString();
            }
        }

        public SpriteRepresentation rateIcon
        {
            get
            {
                return SpriteRepresentation.Rate(Session.current.user.rating.def.fileName);
            }
        }

        //ランキング称号
        public string rankingIcon
        {
            get
            {
                return string.Format("CB_UI_Icon_BattleRank0{0}_A_001", m_model.rank);
            }
        }

        public bool isCurrent
        {
            get
            {
                return m_isCurrent;
            }
        }

        //ランキングリスト
        public List<StarCoinRankingItemViewModel> items
        {
            get
            {
               // Each read builds new rows and captures the OnPlayer delegate as it is at that
               // moment, so reassigning OnPlayer later does not reach rows already built.
               return m_model.ranking.Select(x => new StarCoinRankingItemViewModel(x, OnPlayer)).ToList();
            }
        }

        //期間
        public TimeSpan remainingTime
        {
            get
            {
                // Becomes negative once endAt has passed, because no clamping is applied.
                return m_model.endAt - TimeProvider.time;
            }
        }

        public void SetRankingData(StarCoinRankingResponseModel model,bool current)
        {
            m_model = model;
            // Setting the model and the current flag together, then marking dirty once, refreshes
            // the banner and the list in a single pass.
            m_isCurrent = current;
            SetDirty();
        }
    }

}

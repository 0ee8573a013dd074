/*
 * Wraps one row of the star coin ranking for display: name, points, rank, rating icon, and row
 * styling derived from the entry's rank. A player-info tap goes through OnPlayerInfo to
 * OnplayerVisit, which passes this row's model and the tap argument to the callback supplied by
 * the parent list.
 */
using President.Models;
using President.Models.Defs;
using System;

namespace President.ViewModels
{
    public class StarCoinRankingItemViewModel : ViewModel
    {
        private StarCoinRankingItemResponseModel m_model;

        public CommandWithArg OnPlayerInfo = (object x) =>
        {

        };

        public Action<StarCoinRankingItemResponseModel,object> OnPlayer = (StarCoinRankingItemResponseModel x,object y) =>
        {

        };

        public StarCoinRankingItemViewModel(StarCoinRankingItemResponseModel model,Action<StarCoinRankingItemResponseModel,object> act)
        {
            // Both delegates start as empty lambdas, so += appends the real handler, and act
            // receives every tap.
            OnPlayerInfo += OnplayerVisit;
            OnPlayer += act;

            m_model = model;

            SetDirty();
        }

        //ランク
        public string rank
        {
            get
            {
                return m_model.levelId.ToString();
            }
        }

        //ランキング行カラー情報
        public UnityEngine.Color rankColor
        {
            get
            {
                // The top three rows get a fading white tint, with alpha 0.5 for first, 0.3 for
                // second and 0.1 for third; all other rows are fully transparent.
                return m_model.rank == 1 ? new UnityEngine.Color(1.0f,1.0f,1.0f,0.5f) : m_model.rank == 2 ? new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.3f) : m_model.rank == 3 ? new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.1f) : new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.0f);
            }
        }

        //名前
        public string userName
        {
            get
            {
                return m_model.name;
            }
        }

        //bp
        public long bp
        {
            get
            {
                return m_model.point;
            }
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
                return SpriteRepresentation.Rate(Def<RatingDef>.Get(m_model.ratingId).fileName);
            }
        }

        //ランキング称号
        public string rankingIcon
        {
            get
            {
                // The rank is placed after a literal zero, so rank 2 gives
                // CB_UI_Icon_BattleRank02_A_001.
                return string.Format("CB_UI_Icon_BattleRank0{0}_A_001", m_model.rank);
            }

        }

        public bool isSelf
        {
            get
            {
                // True for the row whose userId matches the current session's user, which marks
                // the player's own entry.
                return Session.current.user.id == m_model.userId;
            }
        }

        public UnityEngine.Vector3 rankScale
        {
            get
            {
                // Rows below third place are scaled to 85% in x and y.
                return isRankIcon ? UnityEngine.Vector3.one : new UnityEngine.Vector3(0.85f,0.85f,1f);
            }
        }

        //プレイヤー情報タップ
        public void OnplayerVisit(object obj)
        {
            OnPlayer(m_model,obj);
        }

    }

}

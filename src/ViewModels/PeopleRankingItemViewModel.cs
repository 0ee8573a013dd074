/*
 * Wraps one ranking entry for display. The getters read the response model directly, and the
 * rank-based getters choose a tint, an icon name and a scale for the top three. A row click runs
 * the OnPlayerInfo command, which calls OnplayerVisit, which passes the stored model and the
 * command argument to the callback given to the constructor.
 */
using President.Models;
using President.Models.Defs;
using System;
using UnityEngine;

namespace President.ViewModels
{
    public class PeopleRankingItemViewModel : ViewModel
    {
        private PeopleRankingItemResponseModel m_model = null;

        /// <summary>
        /// Subscribes OnplayerVisit to OnPlayerInfo and adds act to OnPlayer, so the default no-op
        /// delegate still runs before act. It then stores the model and calls SetDirty.
        /// </summary>
        public PeopleRankingItemViewModel(PeopleRankingItemResponseModel model,Action<PeopleRankingItemResponseModel,object> act)
        {
            OnPlayerInfo += OnplayerVisit;
            OnPlayer += act;
            m_model = model;
            SetDirty();
        }

        public string rank { get { return m_model.levelId.ToString(); } }
        public Color rankColor
        {
            get
            {
                // Alpha falls with position: rank 1 gets 0.5, rank 2 gets 0.3, rank 3 gets 0.1,
                // and any other rank is fully transparent.
                if (m_model.rank == 1)
                    return new Color(1, 1, 1, 0.5f);
                else if (m_model.rank == 2)
                    return new Color(1, 1, 1, 0.3f);
                else if (m_model.rank == 3)
                    return new Color(1, 1, 1, 0.1f);
                else
                    return new Color(1, 1, 1, 0f);
            }
        }
        public string userName { get { return m_model.name; } }
        public long bp { get { return m_model.people; } }
        public bool isRankIcon { get { return m_model.rank <= 3; } }
        public string userRank { get { return m_model.rank.ToString(); } }

        public SpriteRepresentation rateIcon { get { return SpriteRepresentation.Rate(Def<RatingDef>.Get(m_model.ratingId).fileName); } }
        /// <summary>
        /// For example, rank 2 yields CB_UI_Icon_BattleRank02_A_001.
        /// </summary>
        public string rankingIcon { get { return string.Format("CB_UI_Icon_BattleRank0{0}_A_001", m_model.rank); } }
        /// <summary>
        /// True when the session user's id equals the entry's userId.
        /// </summary>
        public bool isSelf { get { return Session.current.user.id == m_model.userId; } }
        public Vector3 rankScale {
            get
            {
                // Top-three entries keep full size, and all others shrink to 85% in x and y.
                return (isRankIcon) ? Vector3.one:new Vector3(0.85f,0.85f,1f);
            }
        }

        public CommandWithArg OnPlayerInfo = new CommandWithArg((x) => { });
        public Action<PeopleRankingItemResponseModel, object> OnPlayer = new Action<PeopleRankingItemResponseModel, object>((x, y) => { });

        /// <summary>
        /// Passes this entry's model and the command argument to every callback on OnPlayer.
        /// </summary>
        public void OnplayerVisit(object obj)
        {            
            OnPlayer(m_model,obj);
        }
    }
}

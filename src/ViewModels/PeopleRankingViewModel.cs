/*
 * Backs the ranking screen header and its list. Construction records that the ranking was opened
 * and checks ShowRankingCondition, but only when missions exist. SetRankingData must supply the
 * response model before the model-backed getters are read, because m_model starts null. The
 * player's own name, level and rating come from the session user, while points, rank, banner and
 * the list come from the model. Each row is given the OnPlayer delegate so that row clicks reach
 * whoever assigned it.
 */
using President.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.ViewModels
{
    public class PeopleRankingViewModel : BasicViewModel
    {
        protected bool m_isCurrent = false;           

        public PeopleRankingViewModel()
        {
            // When missions are null, neither the open flag nor the condition check runs.
            if (Session.current.missions != null)
            {
                Session.current.SetFlgRankingOpen();
                Session.current.missions.CheckCondition<ShowRankingCondition>(null);
            }
        }

        private PeopleRankingResponseModel m_model = null;

        public SpriteRepresentation BANNER_LOCATION
        {
            get
            {
                // The banner shows only when SetRankingData marked the data as current; otherwise
                // the getter returns null.
                if (isCurrent == false)
                    return null;

                return SpriteRepresentation.Common(m_model.fileName);
            }
        }

        public string rank { get { return Session.current.user.level.id.ToString(); } }
        /// <summary>
        /// Counts of zero or below show as 0; for example, -5 shows as 0.
        /// </summary>
        public long bp { get { if (m_model.people <= 0) return 0L;return m_model.people; } }
        public string userName { get { return Session.current.user.name; } }
        public bool isRankIcon { get { return m_model.rank <= 3; } }
        public string userRank { get { return m_model.rank.ToString(); } }

        public SpriteRepresentation rateIcon { get { return SpriteRepresentation.Rate(Session.current.user.rating.def.fileName); } }
        public string rankingIcon { get { return string.Format("CB_UI_Icon_BattleRank0{0}_A_001", m_model.rank); } }
        public bool isCurrent { get { return m_isCurrent; } }

        public Command OnRewardBanner = new Command(() => { });

        public List<PeopleRankingItemViewModel> items
        {
            get
            {
                // Each read builds a new list of new item view models. Each item captures OnPlayer
                // as it is at that moment, so a later reassignment of OnPlayer does not reach
                // items already built.
                return m_model.ranking.Select(x => new PeopleRankingItemViewModel(x, OnPlayer)).ToList();
            }
        }

        public Action<PeopleRankingItemResponseModel, object> OnPlayer = new Action<PeopleRankingItemResponseModel, object>((x, y) => { });

        /// <summary>
        /// Replaces the model and the current flag together, then calls SetDirty.
        /// </summary>
        public void SetRankingData(PeopleRankingResponseModel model, bool current)
        {
            m_model = model;
            m_isCurrent = current;
            SetDirty();
        }
    }
}

/*
 * Shows the team multiplayer result screen from a finished-match model: both teams' players, the
 * winner, and the local user's side and name. It also turns each category rank into a letter icon.
 * Rank values index a six-letter table from E up to S, and the icon name is built from that
 * letter. Player view models are rebuilt on every read, each marked as the local user by comparing
 * ids with the current session. VisitorContainerViewModel pairs a passport with that flag.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using President.Models;
using President.Models.Apis.MultiPlay;
using UnityEngine;

namespace President.ViewModels
{
    public class ResultTeamMultiViewModel : ViewModel
    {
        private FinishTeamMultiModel m_model;
        /// <summary>
        /// Index 0 is E and 5 is S; a rank outside 0 to 5 throws when an icon is built.
        /// </summary>
        private string[] rankTable = new string[] { "E", "D", "C", "B", "A", "S" };

        public Command OnOk = new Command(() => { });
        public Command OnInfo = new Command(() => { });

        public ResultTeamMultiViewModel(FinishTeamMultiModel model, bool set1on1, IEnumerable<string> setUserName1on1s)
        {
            m_model = model;
            is1on1 = set1on1;
            // Copied once with ToList, so a null sequence throws here and later changes to the
            // source are not seen.
            userName1on1s = setUserName1on1s.ToList();
        }

        public IEnumerable<VisitorContainerViewModel> leftVisitors
        {
            get
            {
                // Each read builds new view models; the local player is found by matching the
                // session user's id.
                return m_model.GetLeftTeam().players.Select(p => new VisitorContainerViewModel(p.passport, p.id == Session.current.user.id));
            }
        }

        public IEnumerable<VisitorContainerViewModel> rightVisitors
        {
            get
            {
                return m_model.GetRightTeam().players.Select(p => new VisitorContainerViewModel(p.passport, p.id == Session.current.user.id));
            }
        }

        public PassportModel currentUser
        {
            get
            {
                return Session.current.user.passport;
            }
        }

        public string currentUserName
        {
            get
            {
                return Session.current.user.name;
            }
        }

        public SpriteRepresentation officeIcon
        {
            get
            {
                return SpriteRepresentation.Building("CB_bl_THOLv1_A_01_001_L");
            }
        }

        public bool isLeftWin
        {
            get
            {
                return m_model.IsLeftTeamWin();
            }
        }

        public bool isLeftTeam
        {
            get
            {
                // True when the local user is among the left team's players, so the view can pair
                // it with isLeftWin.
                return m_model.GetLeftTeam().players.Any(p => p.id == Session.current.user.id);
            }
        }

        SpriteRepresentation GetRankIcon(int rank)
        {
            // Example: rank 3 maps to B, giving "CB_UI_Text_PVPRankB01_A_001".
            return SpriteRepresentation.PvPLanguage("CB_UI_Text_PVPRank" + rankTable[rank] + "01_A_001");
        }

        public SpriteRepresentation populationRank
        {
            get
            {
                return GetRankIcon(m_model.populationRank);
            }
        }

        public SpriteRepresentation coinRank
        {
            get
            {
                return GetRankIcon(m_model.coinRank);
            }
        }

        public SpriteRepresentation areaRank
        {
            get
            {
                return GetRankIcon(m_model.areaRank);
            }
        }

        public SpriteRepresentation flagRank
        {
            get
            {
                return GetRankIcon(m_model.flagRank);
            }
        }

        public SpriteRepresentation contributionRank
        {
            get
            {
                return GetRankIcon(m_model.contributionRankRank);
            }
        }

        public SpriteRepresentation totalRank
        {
            get
            {
                return GetRankIcon(m_model.overallRank);
            }
        }

        public bool isTotalRankS
        {
            get
            {
                // 5 is the index of S in rankTable, the highest rank.
                return m_model.overallRank >= 5;
            }
        }

        public bool is1on1 { get; private set; }

        public List<string> userName1on1s { get; private set; }

        public bool showFlag
        {
            get
            {
                return m_model.showFlag;
            }
        }

        public bool showOffice
        {
            get
            {
                return m_model.showOffice;
            }
        }
    }

    /// <summary>
    /// Read-only pairing of a player's passport with whether that player is the local user.
    /// </summary>
    public class VisitorContainerViewModel : ViewModel
    {
        PassportModel m_model;
        bool m_isOwn;

        public VisitorContainerViewModel(PassportModel passport, bool isOwn)
        {
            m_model = passport;
            m_isOwn = isOwn;
        }

        public PassportModel visitor
        {
            get
            {
                return m_model;
            }
        }

        public bool isOwn
        {
            get
            {
                return m_isOwn;
            }
        }
    }
}
